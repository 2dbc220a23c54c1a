/*
 * Builds and sends the POST that delivers an in-app purchase receipt to the server. The receipt
 * goes with the stored user id, the current token, the app version, the platform and the language.
 * Response holds the result and result_code.
 */
using System;

public static class API_SendIAPReceipt
{
    [Serializable]
    public class Response
    {
        public string result = string.Empty;
        public string result_code = "0";
    }

    readonly static string APINAME = "/LoveGame/send_iap_receipt_api.php";

    public static APICall CreateAPICall(string receipt)
    {
        string apiurl = GameData.GAME_SERVER_URL;
        // The receipt, token and user id go over TLS only.
        if (!apiurl.StartsWith("https://"))
        {
            apiurl = "https://" + (apiurl.StartsWith("http://") ? apiurl.Substring("http://".Length) : apiurl);
        }
        apiurl += APINAME;

        System.Collections.Generic.Dictionary<string, string> postForm = new System.Collections.Generic.Dictionary<string, string>();
        // The user id comes from GamePlayerPrefs and is an empty string if none is saved.
        postForm.Add("user_id", GamePlayerPrefs.loadCustomPlayerData(GameData.GAME_DATA_USER_ID_KEY, string.Empty));
        postForm.Add("token", GameData.myToken);
        postForm.Add("app_version", UnityEngine.Application.version);
        postForm.Add("platform_type", Utils.getDeviceType());
        postForm.Add("language_code", GameData.GameLanguageCode);
        postForm.Add("receipt_data", receipt);

        return new APICall(apiurl, postForm);
    }

    /// <summary>
    /// Only a done callback is forwarded, so errors arrive through it as error text.
    /// </summary>
    static public void Call(string receipt,  System.Action<string> doneCallback)
    {
        APICaller.Instance.CallAPI(CreateAPICall(receipt), doneCallback);
    }
}
