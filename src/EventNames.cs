/// <summary>
/// Holds the string names passed to the event center, grouped by a dotted prefix: control, system
/// dialogs, popups, asset bundle downloads, the in-app store, the book shelf and currency. Handlers
/// match names by exact string, so renaming a value silently cuts off every observer registered
/// under the old name, and letter case matters, as in the GameUnpaused value. These are static
/// readonly fields rather than constants, so they cannot be used as switch case labels or as
/// attribute arguments.
/// </summary>
public static class EventNames
{
    public static readonly string BackButtonPressed = "Control.BackPressed";
    public static readonly string GamePaused = "Control.GamePaused";
    public static readonly string GameUnpaused = "Control.GameUnPaused";
    public static readonly string LoadingEntered = "Control.LoadingEntered";
    public static readonly string LoadingExited = "Control.LoadingExited";

    public static readonly string OpenedSystemDialog = "SystemDialog.Opened";
    public static readonly string ClosedSystemDialog = "SystemDialog.Closed";
    public static readonly string RequestSystemDialog = "SystemDialog.RequestDialog";
    public static readonly string UserNotRatedApp = "SystemDialog.UserNotRatedApp";

    public static readonly string OpenedPopup = "Popup.Opened";
    public static readonly string ClosedPopup = "Popup.Closed";
    public static readonly string RequestPopup = "Popup.Request";

    public static readonly string AssetBundleDownloaded = "AssetBundle.Downloaded";
    public static readonly string AssetBundleDownloading = "AssetBundle.Downloading";
    public static readonly string AssetBundleDownloadError = "AssetBundle.DownloadError";

    public static readonly string IAPStoreInited = "IAPStore.Inited";
    public static readonly string IAPPurchaseStart = "IAPStore.PurchaseStart";
    public static readonly string IAPPurchaseEnd = "IAPStore.PurchaseEnd";

    public static readonly string BookShelfDataLoaded = "BookShelf.DataLoaded";
    public static readonly string BookShelfBookSelected = "BookShelf.BookSelected";
    public static readonly string BookShelfPlayRequested = "BookShelf.PlayRequested";

    public static readonly string NotEnoughKey = "Currency.NotEnoughKey";
    public static readonly string NotEnoughGem = "Currency.NotEnoughGem";
    public static readonly string CurrencyValueUpdated = "Currency.Updated";
}
