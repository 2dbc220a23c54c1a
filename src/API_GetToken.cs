/*
 * Builds the empty POST that asks the game server for a token and sends it through APICaller. The
 * reply text is meant for the nested Response shape, whose fields default to "0".
 */
using System;

public static class API_GetToken
{
    [Serializable]
    public class Response
    {
        public string token = "0";
        public string result_code = "0";
    }

    readonly static string APINAME = "/LoveGame/get_token_api.php";

    public static APICall CreateAPICall()
    {
        string apiurl = GameData.GAME_SERVER_URL;

        if (!apiurl.StartsWith("http://") && !apiurl.StartsWith("https://"))
        {
            apiurl = "http://" + apiurl;
        }

        apiurl += APINAME;

        System.Collections.Generic.Dictionary<string, string> postForm = new System.Collections.Generic.Dictionary<string, string>();

        return new APICall(apiurl, postForm);
    }

    static public void Call(System.Action<string> doneCallback)
    {
        // No error callback is passed, so failures reach doneCallback as error text.
        APICaller.Instance.CallAPI(CreateAPICall(), doneCallback);
    }
}
