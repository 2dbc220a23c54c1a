/*
 * Static helpers drive the single instance that Awake registers and keeps across scenes, so every
 * static member needs that instance to have woken. Each coroutine does all its work before its
 * first yield. multiTaskLoadingScene resets the percentage and shows the panel, raising
 * LoadingEntered. StartLoadingScene loads the scene, hides both overlays and raises LoadingExited.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The loading screen, kept across scenes: the connecting overlay, and the loading panel that shows the
/// download progress until the next scene loads.
/// </summary>
public class LoadingSceneHandler : MonoBehaviour
{
    static LoadingSceneHandler instance;

    public GameObject connecting;
    public GameObject loadingPanel;
    public Text percentageText;

    void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public static IEnumerator showConnectingToServer(bool show)
    {
        instance.connecting.SetActive(show);
        yield break;
    }

    public static IEnumerator multiTaskLoadingScene(string sceneName, int index)
    {
        SetLoadingPercentage(0f);
        instance.loadingPanel.SetActive(true);
        instance.RaiseEvent(EventNames.LoadingEntered);
        yield break;
    }

    public static void SetLoadingPercentage(float percentage)
    {
        // The cast truncates toward zero, so 0.456 shows "45%" and 1 shows "100%".
        instance.percentageText.text = (int)(percentage * 100) + "%";
    }

    public static IEnumerator StartLoadingScene(string sceneName)
    {
        SceneManager.LoadScene(sceneName);
        instance.connecting.SetActive(false);
        instance.loadingPanel.SetActive(false);
        instance.RaiseEvent(EventNames.LoadingExited);
        yield break;
    }
}
