/*
 * Tests drive the game from its start scene to the main menu against the in-process server, then
 * check the book shelf, banner, book dialog, back-key quit dialog, daily reward, localization and
 * bundle loading. Each test begins with TestGame.Start or TestGame.Reset, which clear the frame
 * loop, prefs and log, and then steps frames with RunUntilIdle or RunUntil until the game's
 * coroutines and web requests have settled. Assertions read GameData statics, the printed log and
 * the text dump from PlayerLoop.Screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class MainMenuTests
{
    [Fact]
    public void Start_GetsATokenLoadsTheMasterBundleAndOpensTheMainMenu()
    {
        TestGame.Start();

        // The token obtained at start must be exactly 32 lowercase hexadecimal characters.
        Assert.Matches("^[0-9a-f]{32}$", GameData.myToken);
        Assert.NotNull(AssetBundleManager.Instance.GetLoadedBundle("master"));
        // The master bundle is read from the streaming assets folder, not from the bundle server,
        // so the log carries that local path.
        Assert.Contains("Load from url:" + Application.streamingAssetsPath + "/master", TestGame.Log);
        Assert.NotNull(MainSceneController.getInstance());
    }

    [Fact]
    public void Shelf_ShowsBannerAndLocalizedCategoriesOfBooks_AndAReloadReplacesThem()
    {
        TestGame.Start();
        string screen = PlayerLoop.Screen();
        Assert.Contains("CurrentBanner [banner_1]", screen);
        Assert.Contains("Name \"New Stories\"", screen);
        Assert.Contains("Name \"Summer in Paris\"", screen);
        Assert.Contains("Thumbnail [book_1]", screen);

        // Loading the same shelf JSON a second time must replace what the shelf shows; exactly two
        // matches means nothing was appended, while a duplicated shelf would raise the count.
        BookShelfData data = ScriptableObject.CreateInstance<BookShelfData>();
        data.LoadJson(AssetBundleManager.Instance.GetLoadedBundle("master").LoadAsset<TextAsset>("BookShelfData").text);

        Assert.Equal(2, Regex.Matches(PlayerLoop.Screen(), "Name \"Summer in Paris\"|Name \"Romance\"").Count);
    }

    [Fact]
    public void BannerTap_RunsTheCurrentBannersAction()
    {
        TestGame.Start();

        TestGame.Find<BookShelfBanner>("BookShelf/Banner").InvokeBannerAction();

        Assert.Contains("BookID = 1", TestGame.Log);
    }

    [Fact]
    public void SelectBook_KeepsTheBookAndOpensItsDialog_ButABookWithNoChaptersOpensNothing()
    {
        TestGame.Start();

        // Book 2 has no chapters in the test data, so selecting it must leave no BookSystemDialog
        // under the dialog canvas.
        TestGame.SelectBook(2);
        Assert.Null(GameObject.Find("DialogCanvas/BookSystemDialog"));

        TestGame.SelectBook(1);
        Assert.Equal(1, GameData.bookMasterData.book_id);
        Assert.Equal(1, GameData.selectedChapterID);
        Assert.Contains("BookName \"Summer in Paris\"", PlayerLoop.Screen());
        Assert.Contains("Chapter \"Chapter 1\"", PlayerLoop.Screen());
    }

    [Fact]
    public void BackKey_OpensTheQuitDialog_IgnoredWhilePaused_AndQuitEndsTheGame()
    {
        TestGame.Start();
        WarningDialogHandler dialog = TestGame.Find<WarningDialogHandler>("DialogCanvas/WarningDialog");

        // While the game is paused, Escape is ignored; one second of frames gives Update the
        // chance to see the key.
        MainSceneController.getInstance().RaiseEvent(EventNames.GamePaused);
        Input.PressKey(KeyCode.Escape);
        PlayerLoop.RunUntilIdle(1);
        Assert.False(dialog.window.activeSelf);

        MainSceneController.getInstance().RaiseEvent(EventNames.GameUnpaused);
        Input.PressKey(KeyCode.Escape);
        PlayerLoop.RunUntilIdle(1);
        Assert.Equal("Quit", dialog.titleText.text);

        // Cancel only closes the window; Escape then reopens it, and Confirm sets the frame loop's
        // quit flag.
        dialog.Cancel();
        Assert.False(dialog.window.activeSelf);
        Assert.False(PlayerLoop.quit);

        Input.PressKey(KeyCode.Escape);
        PlayerLoop.RunUntilIdle(1);
        dialog.Confirm();
        Assert.True(PlayerLoop.quit);
    }

    [Fact]
    public void DailyReward_ClaimThroughThePopupSetsKeysAndCountdown_ASecondClaimIsRefused()
    {
        TestGame.Start();
        DailyRewardButton button = TestGame.Find<DailyRewardButton>("DailyReward");
        CanvasGroup background = TestGame.Find<CanvasGroup>("DialogCanvas/PopupBG");
        Assert.Contains("GiftButton <present_available>", PlayerLoop.Screen());

        button.GiftBoxClick();
        // Two seconds of frames let the popup background's fade finish at alpha 1.
        PlayerLoop.RunUntilIdle(2);
        Assert.Equal(1f, background.alpha);

        TestGame.Find<ConfirmAdsDialog>("DialogCanvas/ConfirmAdsDialog").Confirm();
        // The claim waits on a web request, so frames run until the keys arrive; by then the
        // background has faded back to 0 and the ads dialog is destroyed.
        TestGame.RunUntil(() => GameData.getInstance().getUserKey() == GameServer.DailyRewardKeys);
        Assert.Equal(0f, background.alpha);
        Assert.Null(GameObject.Find("DialogCanvas/ConfirmAdsDialog"));
        Assert.False(DailyReward.Instance.RewardObtainable);
        // The countdown to the next claim reads 23 or 24 whole hours, depending on the seconds
        // already gone; carriage returns are dropped so the newline in the pattern matches.
        Assert.Matches("GiftButton <present_unavailable>\n *Timer \"2[34]h[0-9]+m[0-9]+s\"", PlayerLoop.Screen().Replace("\r", ""));

        // A second claim is answered with result code 403 and the key count stays where the first
        // claim left it.
        DailyReward.Instance.GetDailyReward();
        PlayerLoop.RunUntilIdle(5);
        Assert.Equal(GameServer.DailyRewardKeys, GameData.getInstance().getUserKey());
        Assert.Contains("\"result_code\":\"403\"", TestGame.Log);
    }

    [Fact]
    public void DailyRewardButton_SkipsThePopupWhenNotReminded_AndHidesAtHeartCheckKeys()
    {
        TestGame.Start();
        DailyRewardButton button = TestGame.Find<DailyRewardButton>("DailyReward");

        // With this pref set, the click claims straight away and the confirm-ads popup never
        // opens.
        GamePlayerPrefs.saveCustomPlayerData("FREEGIFT_ADS_NOREMINDER", "true");
        button.GiftBoxClick();
        TestGame.RunUntil(() => GameData.getInstance().getUserKey() == GameServer.DailyRewardKeys);
        Assert.Null(GameObject.Find("DialogCanvas/ConfirmAdsDialog"));

        // Once the key count equals the button's HeartCheck value, the gift button leaves the
        // hierarchy.
        TestGame.SetKeys(button.HeartCheck);
        PlayerLoop.RunUntilIdle(1);
        Assert.Null(GameObject.Find("DailyReward/GiftButton"));
    }

    [Fact]
    public void Localization_ComesFromResourcesUntilTheMasterBundleLoads_AndAMissingKeyGivesTheFixedText()
    {
        // Reset without a start loads no master bundle, so texts come from Resources, which has
        // the back-dialog title but no book names.
        TestGame.Reset();

        Assert.Equal("Quit", LocalizationManager.instance.GetLocalizedValue("main_back_title"));
        Assert.Equal("Localized text not found", LocalizationManager.instance.GetLocalizedValue("book_1_name"));

        // After the master bundle loads, its table answers book keys; an unknown key still gives
        // the fixed not-found text.
        AssetBundleManager.Instance.LoadAssetBundle("master");
        PlayerLoop.RunUntilIdle(5);

        Assert.Equal("Summer in Paris", LocalizationManager.instance.GetLocalizedValue("book_1_name"));
        Assert.Equal("Localized text not found", LocalizationManager.instance.GetLocalizedValue("no_such_key"));
    }

    [Fact]
    public void AssetBundles_DownloadWithProgressWhenNotLocal_AndRaiseAnErrorWhenNowhere()
    {
        TestGame.Reset();
        var progress = new List<object>();
        var errors = new List<object>();
        System.Action<object, object> onProgress = (sender, e) => progress.Add(e);
        System.Action<object, object> onError = (sender, e) => errors.Add(e);
        EventCenter.instance.AddObserver(EventNames.AssetBundleDownloading, onProgress);
        EventCenter.instance.AddObserver(EventNames.AssetBundleDownloadError, onError);

        // book_1.en is not among the local bundles, so it is downloaded and raises progress
        // events; book_9.en exists nowhere and raises one error carrying its name.
        AssetBundleManager.Instance.LoadAssetBundle("book_1.en");
        AssetBundleManager.Instance.LoadAssetBundle("book_9.en");
        PlayerLoop.RunUntilIdle(5);
        // The observers are removed before any assertion, so a failing assertion cannot leave them
        // registered.
        EventCenter.instance.RemoveObserver(EventNames.AssetBundleDownloading, onProgress);
        EventCenter.instance.RemoveObserver(EventNames.AssetBundleDownloadError, onError);

        Assert.NotNull(AssetBundleManager.Instance.GetLoadedBundle("book_1.en").LoadAsset<ChapterScript>("chapter_1"));
        Assert.NotEmpty(progress);
        Assert.Equal(new object[] { "book_9.en" }, errors);
    }
}
