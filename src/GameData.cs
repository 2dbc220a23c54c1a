/*
 * Keeps server settings, the token and the selected book and chapter in static fields, and the
 * account data on the instance that Awake registers and keeps across scene loads. Key counts stay
 * strings in accountData and are parsed on each use. The reset methods delete or overwrite
 * PlayerPrefs entries whose keys join the book id, the chapter number and one of the key
 * constants.
 */
using UnityEngine;

/// <summary>
/// The game's settings and the player's state, kept across scenes.
/// </summary>
public class GameData : MonoBehaviour
{
    /// <summary>
    /// This field is set only in Awake, so getInstance returns null until a GameData has woken.
    /// </summary>
    public static GameData instance;

    public static string GAME_SERVER_URL = string.Empty;
    public static string ASSETBUNDLE_SERVER_URL = string.Empty;
    public static string myToken = string.Empty;
    public static string GameLanguageCode = "en";

    public const string GAME_DATA_USER_ID_KEY = "user_id";
    public const string ACTION_LOAD_ROW_BY_KEY = "load_row_by_key";
    public const string GET_PLAYER_NAME_KEY = "player_name";
    public const string CHOOSE_CHAR_FACE_KEY = "char_face";
    public const string CHOOSE_CHAR_HAIR_KEY = "char_hair";
    public const string CHOOSE_CHAR_OUTFIT_KEY = "char_outfit";
    public const string GAME_DATA_CHAPTER_CURRECT_ROW_KEY = "current_row";

    public static GameConfigAPI gameConfig = new GameConfigAPI();
    public static BookShelfData.Book bookMasterData;
    public static int selectedChapterID;
    public static int chapterPrice = 1;
    public static bool isCompleteChapter;

    public GetAccountAPI accountData;

    public static GameData getInstance()
    {
        return instance;
    }

    void Awake()
    {
        instance = this;
        // The object is created once in StartScene and survives the later loads of MainScene and
        // GamePlayScene.
        DontDestroyOnLoad(gameObject);
    }

    public int getUserKey()
    {
        int keys;
        // TryParse leaves 0 on failure, so a null or non-numeric key_count counts as no keys.
        int.TryParse(accountData.key_count, out keys);
        return keys;
    }

    /// <summary>
    /// This changes only the local count. For example, key_count "5" with price 3 becomes "2" and
    /// returns true; price 6 returns false and leaves "5" unchanged.
    /// </summary>
    public bool removeUserKeyData(int price)
    {
        int keys = getUserKey();
        if (keys < price)
        {
            return false;
        }

        accountData.key_count = (keys - price).ToString();
        return true;
    }

    public void addNewActionToAccountData(string actionType, string actionContent, int price)
    {
        UserActionData action = new UserActionData();
        action.user_id = GamePlayerPrefs.loadCustomPlayerData(GAME_DATA_USER_ID_KEY, string.Empty);
        action.action_type = actionType;
        action.action_content = actionContent;
        action.book_id = bookMasterData.book_id;
        action.chapter_id = selectedChapterID;
        action.price = price;
        accountData.actionData.Add(action);
    }

    public void resetBookData()
    {
        // Chapters run from 1 through total_chapter inclusive. For example, book 7, chapter 2
        // removes "book_7_chapter_2_current_row" and "book_7_chapter_2_load_row_by_key".
        for (int chapter = 1; chapter <= bookMasterData.total_chapter; chapter++)
        {
            PlayerPrefs.DeleteKey(string.Format("book_{0}_chapter_{1}_{2}", bookMasterData.book_id, chapter, GAME_DATA_CHAPTER_CURRECT_ROW_KEY));
            PlayerPrefs.DeleteKey(string.Format("book_{0}_chapter_{1}_{2}", bookMasterData.book_id, chapter, ACTION_LOAD_ROW_BY_KEY));
        }

        // The player's per-book choices are keyed without a chapter, such as "book_7_player_name".
        foreach (string key in new string[] { GET_PLAYER_NAME_KEY, CHOOSE_CHAR_FACE_KEY, CHOOSE_CHAR_HAIR_KEY, CHOOSE_CHAR_OUTFIT_KEY })
        {
            PlayerPrefs.DeleteKey(string.Format("book_{0}_{1}", bookMasterData.book_id, key));
        }
    }

    public void resetChapterData()
    {
        // This writes "0" instead of deleting, so ScriptFileController, which reads this same key,
        // restarts the chapter at its first row.
        GamePlayerPrefs.saveCustomPlayerData(string.Format("book_{0}_chapter_{1}_{2}", bookMasterData.book_id, selectedChapterID, GAME_DATA_CHAPTER_CURRECT_ROW_KEY), "0");
    }
}
