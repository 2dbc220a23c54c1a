using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class PlayTests
{
    /// <summary>
    /// Selects the book, presses Play on its dialog, then runs five seconds of frames so the play
    /// request and what follows it can settle.
    /// </summary>
    static void PlayFromDialog(int bookId)
    {
        TestGame.SelectBook(bookId);
        TestGame.Find<BookSystemDialog>("DialogCanvas/BookSystemDialog").Play();
        PlayerLoop.RunUntilIdle(5);
    }

    static void StartChapterOne()
    {
        TestGame.Start();
        // A first start spends one key, so exactly one is set; the first test checks the count
        // falls to 0.
        TestGame.SetKeys(1);
        PlayFromDialog(1);
        TestGame.RunUntil(() => SceneManager.activeSceneName == "GamePlayScene");
    }

    [Fact]
    public void Play_FirstStartSendsTheActionSpendsAKeyAndLoadsTheDownloadedChapter()
    {
        StartChapterOne();

        Assert.Equal(0, GameData.getInstance().getUserKey());
        Assert.Equal("book_start", TestGame.ServerPlayer.actions.Single()["action_type"]);
        // "0" is the first row saved by the start; SavedRow returns "-1" when no row was saved.
        Assert.Equal("0", TestGame.SavedRow(1, 1));
        // The book bundle comes from the bundle server under the platform folder Linux and the
        // version folder 0.0.0.
        Assert.Contains("Load from url:http://" + TestGame.ServerAddress + "/bundles/Linux/0.0.0/book_1.en", TestGame.Log);
        Assert.Contains("Dialog \"Narrator: The train pulls into Paris at dawn.\"", PlayerLoop.Screen());
    }

    [Fact]
    public void Play_WithNoKeyWarns_AResumeIsFree_AndOfflineOrOutOfRangeIsRefused()
    {
        TestGame.Start();
        PlayFromDialog(1);
        // With no keys the play is refused with a warning and no row is saved.
        Assert.Equal("No keys left", TestGame.Find<WarningDialogHandler>("DialogCanvas/WarningDialog").titleText.text);
        Assert.Equal("-1", TestGame.SavedRow(1, 1));

        Application.internetReachability = NetworkReachability.NotReachable;
        PlayFromDialog(1);
        Assert.Equal("No connection", TestGame.Find<WarningDialogHandler>("DialogCanvas/WarningDialog").titleText.text);
        // Reachability is restored so the remaining steps can reach the server.
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

        // A chapter outside the book's range is only logged as not playable; the server's action
        // list stays at one entry.
        GameData.bookMasterData.chapter_id = 3;
        MainSceneController.getInstance().RaiseEvent(EventNames.BookShelfPlayRequested, GameData.bookMasterData);
        PlayerLoop.RunUntilIdle(1);
        Assert.Contains("This book is not playable!", TestGame.Log);
        Assert.Single(TestGame.ServerPlayer.actions);

        GameData.bookMasterData.chapter_id = 1;
        // A saved row of 2 makes this a resume: it needs no key, sends no new action and opens the
        // scene at that row's line.
        GamePlayerPrefs.saveCustomPlayerData("book_1_chapter_1_" + GameData.GAME_DATA_CHAPTER_CURRECT_ROW_KEY, "2");
        PlayFromDialog(1);
        TestGame.RunUntil(() => SceneManager.activeSceneName == "GamePlayScene");
        Assert.Single(TestGame.ServerPlayer.actions);
        Assert.Contains("Dialog \"Lucas: Excuse me, is this seat taken?\"", PlayerLoop.Screen());
    }

    [Fact]
    public void PlayError_ABookBundleThatIsNowhereOpensTheRetryWarning()
    {
        TestGame.Start();
        TestGame.SetKeys(1);

        // Book 3's bundle exists nowhere, so the download fails, the retry warning opens and the
        // scene stays MainScene.
        PlayFromDialog(3);

        TestGame.RunUntil(() => GameObject.Find("DialogCanvas/WarningDialog/Window") != null);
        Assert.Equal("Failed to connect server", TestGame.Find<WarningDialogHandler>("DialogCanvas/WarningDialog").titleText.text);
        Assert.Equal("MainScene", SceneManager.activeSceneName);
    }

    [Fact]
    public void ResetChapter_SpendsAKeyAndReplaysFromTheFirstRow_ResetBookMakesTheNextStartAFirstStart()
    {
        TestGame.Start();
        TestGame.SetKeys(2);
        TestGame.SelectBook(1);
        // A saved row of 3 exists, so ResetChapter spends one key (2 to 1), sends chapter_reset
        // and saves row 0.
        GamePlayerPrefs.saveCustomPlayerData("book_1_chapter_1_" + GameData.GAME_DATA_CHAPTER_CURRECT_ROW_KEY, "3");

        TestGame.Find<BookSystemDialog>("DialogCanvas/BookSystemDialog").ResetChapter();
        TestGame.RunUntil(() => SceneManager.activeSceneName == "GamePlayScene");
        Assert.Equal(1, GameData.getInstance().getUserKey());
        Assert.Equal("chapter_reset", TestGame.ServerPlayer.actions.Single()["action_type"]);
        Assert.Equal("0", TestGame.SavedRow(1, 1));

        SceneManager.LoadScene("MainScene");
        TestGame.RunUntil(() => SceneManager.activeSceneName == "MainScene");
        TestGame.SelectBook(1);
        // After ResetBook the next start counts as a first start: book_reset is followed by
        // book_start, which spends the last key (1 to 0).
        TestGame.Find<BookSystemDialog>("DialogCanvas/BookSystemDialog").ResetBook();
        TestGame.RunUntil(() => SceneManager.activeSceneName == "GamePlayScene");
        Assert.Equal(new[] { "chapter_reset", "book_reset", "book_start" }, TestGame.ServerPlayer.actions.Select(a => a["action_type"]));
        Assert.Equal(0, GameData.getInstance().getUserKey());
    }

    [Fact]
    public void PlayingAChapter_TapsAdvanceAndSaveRows_AndTheEndOpensTheNextChapterDialog()
    {
        StartChapterOne();

        // One tap anywhere advances one row: the saved row becomes 1 while the book status sent to
        // the server carries chapter_index 2.
        Input.PressScreen(new Vector3(0f, 0f, 0f));
        PlayerLoop.RunUntilIdle(5);
        Assert.Equal("1", TestGame.SavedRow(1, 1));
        Assert.Equal("2", TestGame.ServerPlayer.bookStatus.Last()["chapter_index"]);

        // Three more taps pass the last of the chapter's four rows, and its end returns to
        // MainScene with chapter 2 selected and the chapter no longer marked complete.
        for (int i = 0; i < 3; i++)
        {
            Input.PressScreen(new Vector3(0f, 0f, 0f));
            PlayerLoop.RunUntilIdle(5);
        }

        TestGame.RunUntil(() => SceneManager.activeSceneName == "MainScene");
        Assert.Equal(2, GameData.selectedChapterID);
        Assert.Contains("Chapter \"Chapter 2\"", PlayerLoop.Screen());
        Assert.False(GameData.isCompleteChapter);
    }

    [Fact]
    public void DebugObjects_LiveOnlyOnTheBetaServer_WhereTheAutoClickerAndSkipperDriveTheRows()
    {
        StartChapterOne();
        Assert.Null(GameObject.Find("AutoClicker"));

        // Setting GAME_SERVER_URL to the beta name and reloading the scene is what brings in the
        // AutoClicker and ScriptSkipper objects.
        GameData.GAME_SERVER_URL = "beta-server.example";
        SceneManager.LoadScene("GamePlayScene");
        PlayerLoop.RunUntilIdle(5);
        ScriptFileController script = TestGame.Find<ScriptFileController>("ScriptFileController");
        ScriptSkipper skipper = TestGame.Find<ScriptSkipper>("ScriptSkipper");
        Assert.Equal("4", skipper.RowCountLabel.text);

        // With the auto clicker on, one second of frames moves the script to index 1, which the
        // skipper's label follows.
        TestGame.Find<AutoClicker>("AutoClicker").SetON(true);
        PlayerLoop.RunUntilIdle(1);
        Assert.Equal(1, script.getActionListIndex());
        Assert.Equal("1", skipper.CurrentRowLabel.text);

        TestGame.Find<AutoClicker>("AutoClicker").SetON(false);
        // "3" jumps to row 3; "three" is not a number and leaves the row at 3.
        skipper.JumpScript("3");
        skipper.JumpScript("three");
        PlayerLoop.RunUntilIdle(1);
        Assert.Equal("3", skipper.CurrentRowLabel.text);
        Assert.Contains("Dialog \"Emma: No, please sit down.\"", PlayerLoop.Screen());
    }

    [Fact]
    public void ScreenCapturer_WritesNumberedScreenshotsOnS_OnTheBetaServerOnly()
    {
        // Old screenshots are deleted first, so the existence check proves this run wrote 1.png
        // and 2.png, one per S press.
        File.Delete("1.png");
        File.Delete("2.png");
        // Reset with the beta name, then StartScene is loaded directly, because Start would reset
        // the server URL to the local one.
        TestGame.Reset("beta-server.example");
        SceneManager.LoadScene("StartScene");
        PlayerLoop.RunUntilIdle(1);

        Input.PressKey(KeyCode.S);
        PlayerLoop.RunUntilIdle(1);
        Input.PressKey(KeyCode.S);
        PlayerLoop.RunUntilIdle(1);

        Assert.True(File.Exists("1.png") && File.Exists("2.png"));
        // A normal start uses the local server, where no ScreenCapturer exists.
        TestGame.Start();
        Assert.Null(GameObject.Find("ScreenCapturer"));
    }

    [Fact]
    public void APICalls_ReachTheServerWithTheirForms_TheReceiptIsUnpaidOverTls_AndAStoppedServerGivesTheError()
    {
        TestGame.Start();
        string receiptAnswer = null, statusAnswer = null, errorAnswer = null;

        // The receipt goes to the HTTPS address, and the server answers result code 402.
        GameData.GAME_SERVER_URL = TestGame.TlsServerAddress;
        API_SendIAPReceipt.Call("receipt-data", answer => receiptAnswer = answer);
        TestGame.RunUntil(() => receiptAnswer != null);
        Assert.Equal("402", JsonUtility.FromJson<API_SendIAPReceipt.Response>(receiptAnswer).result_code);

        GameData.GAME_SERVER_URL = TestGame.ServerAddress;
        API_UpdateBookStatus.Call(1, 1, 7, answer => statusAnswer = answer);
        TestGame.RunUntil(() => statusAnswer != null);
        Assert.Equal("200", JsonUtility.FromJson<CommonAPI>(statusAnswer).result_code);
        Assert.Equal("7", TestGame.ServerPlayer.bookStatus.Single()["chapter_index"]);

        // Nothing listens on port 1 of the loopback address, so the request fails, the callback
        // receives the error text and the same text appears in the log.
        GameData.GAME_SERVER_URL = "127.0.0.1:1";
        API_GetToken.Call(answer => errorAnswer = answer);
        TestGame.RunUntil(() => errorAnswer != null);
        Assert.Contains("get_token_api.php, error : " + errorAnswer, TestGame.Log);
    }

    [Fact]
    public void EventCenter_RunsSenderHandlersThenGlobalOnes_IgnoresDuplicates_AndSurvivesRemovalWhileRaising()
    {
        // The global handler removes itself on its first call. Event 1 runs own once despite the
        // duplicate registration, then global; event 2 runs only own; event 3 has a null sender,
        // so the sender-bound own does not run and global is already gone, leaving three calls.
        var calls = new List<string>();
        object sender = new object();
        System.Action<object, object> global = null;
        System.Action<object, object> own = (s, e) => calls.Add("own " + e);
        global = (s, e) =>
        {
            calls.Add("global " + e);
            EventCenter.instance.RemoveObserver("Test.Event", global);
        };
        EventCenter.instance.AddObserver("Test.Event", global);
        EventCenter.instance.AddObserver("Test.Event", own, sender);
        EventCenter.instance.AddObserver("Test.Event", own, sender);

        sender.RaiseEvent("Test.Event", 1);
        sender.RaiseEvent("Test.Event", 2);
        EventCenter.instance.RaiseEvent("Test.Event", null, 3);
        EventCenter.instance.RemoveObserver("Test.Event", own, sender);

        Assert.Equal(new[] { "own 1", "global 1", "own 2" }, calls);
    }
}
