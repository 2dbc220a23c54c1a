/*
 * Sends form POSTs to the game server and hands the raw response text back through callbacks.
 * APICall bundles a URL with its form fields. APICaller is a single persistent component that runs
 * each request as a coroutine. Instance creates that component on first use. Awake then keeps the
 * first copy alive across scene loads and destroys any later duplicate component.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Pairs a full endpoint URL with the form fields to POST; the API_* builders fill both.
/// </summary>
public struct APICall
{
    public string APIURL;
    public Dictionary<string, string> PostForm;
    public APICall(string apiurl, Dictionary<string, string> postform)
    {
        APIURL = apiurl;
        PostForm = postform;
    }
}

public class APICaller : MonoBehaviour
{
    private static APICaller instance;
    public static APICaller Instance
    {
        get
        {
            // AddComponent runs Awake at once; instance is still null then, so Awake registers the
            // new component and marks it persistent before this assignment stores the same object.
            if(instance == null)
            {
                GameObject go = new GameObject();
                go.name = "APICaller";

                instance = go.AddComponent<APICaller>();
            }

            return instance;
        }
    }

    private void Awake()
    {
        if (instance == null)
        {
            DontDestroyOnLoad(this);
            instance = this;
        }
        else
        {
            // A second APICaller placed in a scene removes only its own component and leaves the
            // registered instance in charge.
            Destroy(this);
        }
    }

    /// <summary>
    /// Returns at once; both callbacks fire later on the main thread when the coroutine finishes.
    /// </summary>
    public void CallAPI(APICall apiCall, Action<string> doneCallBack = null, Action<string> errorCallBack = null) 
    {
        StartCoroutine(DoAPICall(apiCall, doneCallBack, errorCallBack));
    }

    IEnumerator DoAPICall(APICall apiCall, Action<string> doneCallBack, Action<string> errorCallBack)
    {
        using (UnityWebRequest www = UnityWebRequest.Post(apiCall.APIURL, apiCall.PostForm))
        {
            Debug.Log("APicaller : Doing API Call - " + apiCall.APIURL);

            yield return www.Send();

            if (www.isError)
            {
                Debug.Log("APicaller : APICall " + apiCall.APIURL + ", error : " + www.error);

                // With no error callback, the error text goes to doneCallBack, so a caller passing
                // only doneCallBack gets either body or error text in the same string.
                if (errorCallBack != null)
                {
                    errorCallBack.Invoke(www.error);
                }
                else if (doneCallBack != null)
                {
                    doneCallBack.Invoke(www.error);
                }
                
            }
            else
            {
                Debug.Log("APicaller : APICall " + apiCall.APIURL + ", success : " + www.downloadHandler.text);

                if (doneCallBack != null)
                {
                    doneCallBack.Invoke(www.downloadHandler.text);
                }
            }
        }
    }
}
