/*
 * Runs the game inside the test process: GameServer is started once, on loopback ports the
 * operating system picks, and every Reset sends Console output to a fresh log and clears the frame
 * loop, prefs and the GameData statics the game reads. Helpers step frames until a condition
 * holds, find objects by hierarchy path with the screen dump in the failure message, and read
 * saved rows and the server's record for the current token. Test parallelization is off because
 * all of this state is static.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the game as the example does, against the stand-in server started in this process.
/// </summary>
public static class TestGame
{
    static WebApplication server;
    static StringWriter log;

    public static string ServerAddress { get; private set; }
    public static string TlsServerAddress { get; private set; }

    /// <summary>Everything the game printed since the last start.</summary>
    public static string Log => log.ToString();

    public static void Reset(string gameServerUrl = null)
    {
        if (server == null)
        {
            // Port 0 lets the operating system pick free ports; the actual addresses are read back
            // from server.Urls after the start.
            server = GameServer.Build(new[] { "--urls", "http://127.0.0.1:0;https://127.0.0.1:0", "--Logging:LogLevel:Default=Warning" });
            server.StartAsync().Wait();
            ServerAddress = server.Urls.First(url => url.StartsWith("http://")).Substring("http://".Length);
            TlsServerAddress = server.Urls.First(url => url.StartsWith("https://")).Substring("https://".Length);
            Environment.SetEnvironmentVariable("UNITY_TRUSTED_CERT", GameServer.CertificatePath);
        }
        log = new StringWriter();
        Console.SetOut(log);
        PlayerLoop.Reset();
        PlayerPrefs.DeleteAll();
        // Null selects the local server; tests pass the beta name to get the debug objects.
        GameData.GAME_SERVER_URL = gameServerUrl ?? ServerAddress;
        GameData.ASSETBUNDLE_SERVER_URL = "http://" + ServerAddress + "/bundles/";
        GameData.gameConfig = new GameConfigAPI();
        GameData.isCompleteChapter = false;
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        // Scene layouts are registered again after the frame loop has been reset.
        Scenes.Register();
    }

    /// <summary>Starts the game from its first scene and runs it up to the main menu.</summary>
    public static void Start()
    {
        Reset();
        SceneManager.LoadScene("StartScene");
        RunUntil(() => SceneManager.activeSceneName == "MainScene");
    }

    /// <summary>
    /// Each pass runs frames until idle, then checks the condition again; after the deadline the
    /// final assertion fails with the whole log.
    /// </summary>
    public static void RunUntil(Func<bool> condition, double seconds = 10)
    {
        DateTime end = DateTime.UtcNow.AddSeconds(seconds);
        do
        {
            PlayerLoop.RunUntilIdle(seconds);
        } while (!condition() && DateTime.UtcNow < end);
        Assert.True(condition(), "timed out; the game printed:\n" + Log);
    }

    public static T Find<T>(string path)
    {
        GameObject go = GameObject.Find(path);
        Assert.True(go != null, path + " is not on the screen:\n" + PlayerLoop.Screen());
        return go.GetComponent<T>();
    }

    public static BookShelfBook SelectBook(int bookId, int chapter = 1)
    {
        BookShelfBook book = Find<BookShelfBook>(string.Format("BookShelf/Content/Category/Books/bk_{0}_chp_{1}", bookId, chapter));
        book.SelectBook();
        PlayerLoop.RunUntilIdle(1);
        return book;
    }

    public static void SetKeys(int keys)
    {
        GameData.getInstance().accountData.key_count = keys.ToString();
    }

    public static string SavedRow(int bookId, int chapter)
    {
        // "-1" is returned when no row has been saved for that book and chapter.
        return GamePlayerPrefs.loadCustomPlayerData("book_" + bookId + "_chapter_" + chapter + "_" + GameData.GAME_DATA_CHAPTER_CURRECT_ROW_KEY, "-1");
    }

    /// <summary>
    /// The server keeps its players by token, so this is the record for the token the current game
    /// obtained.
    /// </summary>
    public static Player ServerPlayer => GameServer.Players[GameData.myToken];
}
