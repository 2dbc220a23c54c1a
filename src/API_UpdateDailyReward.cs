/*
 * Builds and sends the POST that claims or refreshes the daily reward. It sends only the common
 * identity fields: user id, token, app version, platform and language. The reply is meant to parse
 * into Response, whose nested Result carries an int key and the next daily refresh time as a
 * string.
 */
using System;

public static class API_UpdateDailyReward
{
    [Serializable]
    public class Response
    {
        [Serializable]
        public class Result
        {
            public int key;
            public string daily_refresh_time;
        }

        public Result result;
        public string result_code = "0";
    }

    readonly static string APINAME = "/LoveGame/update_daily_reward_api.php";

    public static APICall CreateAPICall()
    {
        string apiurl = GameData.GAME_SERVER_URL;

        if (!apiurl.StartsWith("http://") && !apiurl.StartsWith("https://"))
        {
            apiurl = "http://" + apiurl;
        }
        apiurl += APINAME;

        System.Collections.Generic.Dictionary<string, string> postForm = new System.Collections.Generic.Dictionary<string, string>();
        // The five fields sent here match the identity block that the other API builders also
        // send.
        postForm.Add("user_id", GamePlayerPrefs.loadCustomPlayerData(GameData.GAME_DATA_USER_ID_KEY, string.Empty));
        postForm.Add("token", GameData.myToken);
        postForm.Add("app_version", UnityEngine.Application.version);
        postForm.Add("platform_type", Utils.getDeviceType());
        postForm.Add("language_code", GameData.GameLanguageCode);

        return new APICall(apiurl, postForm);
    }

    static public void Call(System.Action<string> doneCallback, System.Action<string> errorCallback = null)
    {
        // Without an error callback, failures reach doneCallback as error text.
        APICaller.Instance.CallAPI(CreateAPICall(), doneCallback, errorCallback);
    }
}
