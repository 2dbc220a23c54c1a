/*
 * Builds and sends the form post that records one player action against the selected book and
 * chapter. CreateAPICall reads the server address, saved user id, token, language and selection
 * from GameData, so GameData.bookMasterData must be set before it runs. Call passes the built
 * request and both callbacks to APICaller.
 */
using System;

public static class API_UpdateUserAction
{
    readonly static string APINAME = "/LoveGame/update_user_action_api.php";

    public static APICall CreateAPICall(string actionType, string actionContent, int price)
    {
        string apiurl = GameData.GAME_SERVER_URL;

        if (!apiurl.StartsWith("http://") && !apiurl.StartsWith("https://"))
        {
            apiurl = "http://" + apiurl;
        }
        apiurl += APINAME;

        System.Collections.Generic.Dictionary<string, string> postForm = new System.Collections.Generic.Dictionary<string, string>();
        // The user id is sent as an empty string when none has been saved.
        postForm.Add("user_id", GamePlayerPrefs.loadCustomPlayerData(GameData.GAME_DATA_USER_ID_KEY, string.Empty));
        postForm.Add("token", GameData.myToken);
        postForm.Add("app_version", UnityEngine.Application.version);
        postForm.Add("platform_type", Utils.getDeviceType());
        postForm.Add("language_code", GameData.GameLanguageCode);
        postForm.Add("action_type", actionType);
        postForm.Add("action_content", actionContent);
        postForm.Add("book_id", GameData.bookMasterData.book_id.ToString());
        postForm.Add("chapter_id", GameData.selectedChapterID.ToString());
        postForm.Add("price", price.ToString());

        return new APICall(apiurl, postForm);
    }

    static public void Call(string actionType, string actionContent, int price, System.Action<string> doneCallback, System.Action<string> errorCallback = null)
    {
        APICaller.Instance.CallAPI(CreateAPICall(actionType, actionContent, price), doneCallback, errorCallback);
    }
}
