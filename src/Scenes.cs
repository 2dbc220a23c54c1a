/*
 * Registers a builder under each scene's name with SceneManager; each builder creates that scene's
 * objects and their wiring in code. Public fields are assigned directly, and other members go
 * through Inspector.Set by name. MainScene reads the "master" bundle, which StartSceneController
 * loads before opening it. Dialogs are built inactive under DialogCanvas, so they appear only when
 * requested.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The scenes' layouts, as the scene files would hold them: the objects and the wiring that the scripts
/// find or are given.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        SceneManager.Register("StartScene", StartScene);
        SceneManager.Register("MainScene", MainScene);
        SceneManager.Register("GamePlayScene", GamePlayScene);
    }

    /// <summary>
    /// Passing false to SetParent keeps local transform values; a null parent leaves the object at
    /// the root.
    /// </summary>
    static GameObject Add(string name, GameObject parent = null)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            go.transform.SetParent(parent.transform, false);
        }
        return go;
    }

    static T Add<T>(string name, GameObject parent = null) where T : Component
    {
        return Add(name, parent).AddComponent<T>();
    }

    static Text Label(string name, GameObject parent, string text)
    {
        Text label = Add<Text>(name, parent);
        label.text = text;
        return label;
    }

    static void StartScene()
    {
        // GameData is added only here because it is kept across later scenes, and it comes first
        // among this scene's objects.
        Add<GameData>("GameData");

        LoadingSceneHandler loading = Add<LoadingSceneHandler>("LoadingScreen");
        loading.connecting = Label("Connecting", loading.gameObject, "Connecting...").gameObject;
        // The connecting overlay starts hidden until showConnectingToServer(true) is called.
        loading.connecting.SetActive(false);
        loading.loadingPanel = Add("Loading", loading.gameObject);
        loading.percentageText = Add<Text>("Percentage", loading.loadingPanel);
        // The panel stays hidden until multiTaskLoadingScene shows it.
        loading.loadingPanel.SetActive(false);

        GameObject capturer = Add("ScreenCapturer");
        capturer.AddComponent<DebugObject>();
        capturer.AddComponent<ScreenCapturer>();

        Add<StartSceneController>("StartSceneController");
    }

    static void MainScene()
    {
        Add<MainSceneController>("MainSceneController");
        Add<TextMeshProUGUI>("chapterText", Add("CurrencyBar"));

        GameObject bookPrefab = GameObject.Prefab("Book");
        BookShelfBook book = bookPrefab.AddComponent<BookShelfBook>();
        // Inspector.Set takes the member name as a string, which the compiler does not check
        // against BookShelfBook.
        Inspector.Set(book, "uiText_BookName", Add<TextMeshProUGUI>("Name", bookPrefab));
        Inspector.Set(book, "uiImage_BookThumbnail", Add<Image>("Thumbnail", bookPrefab));

        GameObject categoryPrefab = GameObject.Prefab("Category");
        BookShelfCategory category = categoryPrefab.AddComponent<BookShelfCategory>();
        Inspector.Set(category, "uiText_CategoryName", Add<TextMeshProUGUI>("Name", categoryPrefab));
        category.BooksGroupObject = Add("Books", categoryPrefab).transform;
        // The category prefab holds the book prefab's component, and the shelf content below holds
        // the category's, so each level is built before the one that uses it.
        category.BookPrefab = book;

        BookShelf shelf = Add<BookShelf>("BookShelf");
        BookShelfBanner banner = Add<BookShelfBanner>("Banner", shelf.gameObject);
        banner.BannerSlideDuration = 5f;
        banner.CurrentBannerImage = Add<Image>("CurrentBanner", banner.gameObject);
        banner.NextBannerImage = Add<Image>("NextBanner", banner.gameObject);
        BookShelfContent content = Add<BookShelfContent>("Content", shelf.gameObject);
        content.CategoryPrefab = category;
        BookShelfData shelfData = ScriptableObject.CreateInstance<BookShelfData>();
        // The shelf's data is parsed from the BookShelfData text asset in the "master" bundle.
        shelfData.LoadJson(AssetBundleManager.Instance.GetLoadedBundle("master").LoadAsset<TextAsset>("BookShelfData").text);
        Inspector.Set(shelf, "banner", banner);
        Inspector.Set(shelf, "content", content);
        Inspector.Set(shelf, "bookShelfData", shelfData);

        DailyRewardButton reward = Add<DailyRewardButton>("DailyReward");
        GameObject gift = Add("GiftButton", reward.gameObject);
        Inspector.Set(reward, "getRewardButton", gift.AddComponent<Button>());
        Inspector.Set(reward, "timerText", Add<TextMeshProUGUI>("Timer", gift));
        Inspector.Set(reward, "animator", gift.AddComponent<Animator>());
        Inspector.Set(reward, "buttonMaterial", new Material());
        reward.HeartCheck = 5;
        // An obtainable click opens the confirmation popup, and ConfirmAdsDialog.Confirm then
        // calls back to this button's GetReward through the wiring below.
        reward.ObtainableClick.AddListener(reward.OpenAdsComfirmPopup);

        GameObject canvas = Add<DialogCanvas>("DialogCanvas").gameObject;
        Add<PopupBG>("PopupBG", canvas);

        WarningDialogHandler warning = Add<WarningDialogHandler>("WarningDialog", canvas);
        warning.window = Add("Window", warning.gameObject);
        warning.titleText = Add<Text>("Title", warning.window);
        warning.msgText = Add<Text>("Message", warning.window);
        // The OK label is kept in no field; only the cancel object is stored, because open shows
        // it only when a cancel action is given.
        Label("Confirm", warning.window, "OK");
        warning.cancelButton = Label("Cancel", warning.window, "Cancel").gameObject;
        // Only the window starts hidden; the handler's own object stays active so its methods can
        // be called.
        warning.window.SetActive(false);

        BookSystemDialog bookDialog = Add<BookSystemDialog>("BookSystemDialog", canvas);
        bookDialog.bookNameText = Add<Text>("BookName", bookDialog.gameObject);
        bookDialog.chapterText = Add<Text>("Chapter", bookDialog.gameObject);
        // Starting inactive means OnEnable fills the texts from GameData.bookMasterData as it
        // stands when DialogCanvas opens the dialog.
        bookDialog.gameObject.SetActive(false);

        ConfirmAdsDialog adsDialog = Add<ConfirmAdsDialog>("ConfirmAdsDialog", canvas);
        Label("Message", adsDialog.gameObject, "Watch an ad for a free gift?");
        adsDialog.dailyRewardButton = reward;
        // This reference is what ConfirmAdsDialog.Confirm uses to claim the reward.
        adsDialog.gameObject.SetActive(false);
    }

    static void GamePlayScene()
    {
        // ScriptFileController loads the chapter from the bundle named by GameData.bookMasterData
        // and GameData.selectedChapterID, so both must be set before this scene loads.
        ScriptFileController script = Add<ScriptFileController>("ScriptFileController");
        script.dialogText = Add<Text>("Dialog", script.gameObject);
        GamePlayController controller = Add<GamePlayController>("GamePlayController");
        // Without this reference, HandleTouch's null check ignores every touch.
        controller.scriptFileController = script;

        GameObject clicker = Add("AutoClicker");
        clicker.AddComponent<DebugObject>();
        AutoClicker autoClicker = clicker.AddComponent<AutoClicker>();
        autoClicker.gamePlayController = controller;
        Inspector.Set(autoClicker, "clickInterval", 1f);

        GameObject skipperObject = Add("ScriptSkipper");
        skipperObject.AddComponent<DebugObject>();
        ScriptSkipper skipper = skipperObject.AddComponent<ScriptSkipper>();
        skipper.scriptFileController = script;
        skipper.RowCountLabel = Add<Text>("RowCount", skipperObject);
        skipper.CurrentRowLabel = Add<Text>("CurrentRow", skipperObject);
    }
}
