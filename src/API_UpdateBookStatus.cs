/*
 * Reports a reader's position in a book to the server. The POST carries the common identity
 * fields, the book, chapter and position, and the per-book character choices saved on the device.
 * It also carries an optional dependency pair read from PlayerPrefs. Call sends it through
 * APICaller, with an optional separate error callback.
 */
using System;

public static class API_UpdateBookStatus
{
    [Serializable]
    public class Response
    {
        public string result;
        public string result_code = "0";
    }

    readonly static string APINAME = "/LoveGame/update_book_status_api.php";

    /// <summary>
    /// currentDesID is sent as chapter_index.
    /// </summary>
    public static APICall CreateAPICall(int bookID, int chapterID, int currentDesID)
    {
        string apiurl = GameData.GAME_SERVER_URL;

        if (!apiurl.StartsWith("http://") && !apiurl.StartsWith("https://"))
        {
            apiurl = "http://" + apiurl;
        }
        apiurl += APINAME;

        System.Collections.Generic.Dictionary<string, string> postForm = new System.Collections.Generic.Dictionary<string, string>();
        postForm.Add("user_id", GamePlayerPrefs.loadCustomPlayerData(GameData.GAME_DATA_USER_ID_KEY, string.Empty));
        postForm.Add("token", GameData.myToken);
        postForm.Add("app_version", UnityEngine.Application.version);
        postForm.Add("platform_type", Utils.getDeviceType());
        postForm.Add("language_code", GameData.GameLanguageCode);

        // For book 3, chapter 2 the key is "book_3_chapter_2_" followed by
        // GameData.ACTION_LOAD_ROW_BY_KEY.
        string dependency_key = string.Format("book_{0}_chapter_{1}_{2}", bookID, chapterID, GameData.ACTION_LOAD_ROW_BY_KEY);
        // This value is read straight from UnityEngine.PlayerPrefs, while every other saved field
        // goes through GamePlayerPrefs.
        string dependency_value = UnityEngine.PlayerPrefs.GetString(dependency_key, string.Empty);
        // With no stored value the key is blanked too, so the server gets both dependency fields
        // empty instead of a key with no value.
        if (string.IsNullOrEmpty(dependency_value)) dependency_key = string.Empty;

        postForm.Add("book_id", bookID.ToString());
        postForm.Add("chapter_id", chapterID.ToString());
        postForm.Add("chapter_index", currentDesID.ToString());

        // Each character setting is stored per book under "book_{id}_" plus its key; a missing one
        // is sent as an empty string.
        postForm.Add("game_name", GamePlayerPrefs.loadCustomPlayerData(string.Format("book_{0}_{1}", bookID, GameData.GET_PLAYER_NAME_KEY), string.Empty));
        postForm.Add("game_face_id", GamePlayerPrefs.loadCustomPlayerData(string.Format("book_{0}_{1}", bookID, GameData.CHOOSE_CHAR_FACE_KEY), string.Empty));
        postForm.Add("game_hair_id", GamePlayerPrefs.loadCustomPlayerData(string.Format("book_{0}_{1}", bookID, GameData.CHOOSE_CHAR_HAIR_KEY), string.Empty));
        postForm.Add("game_outfit_id", GamePlayerPrefs.loadCustomPlayerData(string.Format("book_{0}_{1}", bookID, GameData.CHOOSE_CHAR_OUTFIT_KEY), string.Empty));

        postForm.Add("dependency_key", dependency_key);
        postForm.Add("dependency_value", dependency_value);

        return new APICall(apiurl, postForm);
    }

    /// <summary>
    /// Passing no errorCallBack makes APICaller send error text to doneCallback.
    /// </summary>
    static public void Call(int bookID, int chapterID, int currentDesID, System.Action<string> doneCallback, System.Action<string> errorCallBack = null)
    {
        APICaller.Instance.CallAPI(CreateAPICall(bookID, chapterID, currentDesID), doneCallback, errorCallBack);
    }
}
