using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The first scene: gets a token, loads the "master" bundle, then opens the main menu.
/// </summary>
public class StartSceneController : MonoBehaviour
{
    void Start()
    {
        API_GetToken.Call(delegate (string json)
        {
            GameData.myToken = JsonUtility.FromJson<API_GetToken.Response>(json).token;
            AssetBundleManager.Instance.LoadAssetBundle("master", delegate (AssetBundle bundle)
            {
                SceneManager.LoadScene("MainScene");
            });
        });
    }
}
