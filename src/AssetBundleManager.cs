/*
 * Loads named AssetBundles once and caches them for later lookups by name. A load first tries the
 * copy in StreamingAssets. If that fails, it downloads a versioned copy from the bundle server,
 * with a path made of the platform name and patch version. After either path it raises a
 * downloaded event or an error event. The done callback runs only when the bundle ends up cached.
 * Like APICaller, it is a lazily created singleton that survives scene loads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class AssetBundleManager : MonoBehaviour
{
    private static AssetBundleManager instance;
    public static AssetBundleManager Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject go = new GameObject();
                go.name = "AssetBundleManager";
                instance = go.AddComponent<AssetBundleManager>();
            }

            return instance;
        }
    }

    /// <summary>
    /// Bundles that have loaded, keyed by bundle name; each load attempt adds an entry only on
    /// success.
    /// </summary>
    Dictionary<string, AssetBundle> LoadedBundles = new Dictionary<string, AssetBundle>();
    /// <summary>
    /// Names with a load in progress; a name is added when a load starts and removed when it ends.
    /// </summary>
    List<string> LoadingBundles = new List<string>();

    private void Awake()
    {
        if (instance == null)
        {
            DontDestroyOnLoad(this);
            instance = this;
        }
        else
        {
            Destroy(this);
        }
    }

    public void LoadAssetBundle(string bundleName, System.Action<AssetBundle> doneCallBack = null)
    {
        // The version comes from the game config and is 0 when the config has no entry for this
        // name.
        uint bundleVersion = GameData.gameConfig.GetBundleLatestVersion(bundleName);
        LoadAssetBundle(bundleName, bundleVersion, doneCallBack);
    }

    public void LoadAssetBundle(string bundleName, uint version, System.Action<AssetBundle> doneCallBack)
    {
        LoadingBundles.Add(bundleName);
        StartCoroutine(DoLoadBundle(bundleName, version, doneCallBack));
    }

    /// <summary>
    /// Returns null until the named bundle has finished loading.
    /// </summary>
    public AssetBundle GetLoadedBundle(string bundleName)
    {
        if (LoadedBundles.ContainsKey(bundleName))
        {
            return LoadedBundles[bundleName];
        }

        return null;
    }

    IEnumerator DoLoadBundle(string bundleName, uint version, System.Action<AssetBundle> doneCallBack)
    {
        // A bundle that is already cached skips both load steps, but its events and callback still
        // fire below.
        if (LoadedBundles.ContainsKey(bundleName) == false)
        {
            string url = Application.streamingAssetsPath + "/" + bundleName;

            Debug.Log("Load from url:" + url);
            yield return loadFromLocal(url, bundleName, doneCallBack);
        }

        if (LoadedBundles.ContainsKey(bundleName) == false)
        {
            // Example: the path is ASSETBUNDLE_SERVER_URL, then the platform name, "/", the patch
            // version, "/" and the bundle name.
            string url = GameData.ASSETBUNDLE_SERVER_URL + AssetBundles.Utility.GetPlatformName() + "/" + GameData.gameConfig.GetPatchVersion() + "/" + bundleName;
            yield return loadFromURL(url, bundleName, version, doneCallBack);
        }

        // Reaching here without a cache entry means both the local and the server attempt failed.
        if (LoadedBundles.ContainsKey(bundleName) == false)
        {
            this.RaiseEvent(EventNames.AssetBundleDownloadError, bundleName);
        }
        else
        {
            // The downloaded event is raised with the bundle as sender and its name as the
            // argument.
            LoadedBundles[bundleName].RaiseEvent(EventNames.AssetBundleDownloaded, bundleName);
        }

        // This runs after the success or failure events and before the callback.
        LoadingBundles.RemoveAll(x => x == bundleName);

        if (doneCallBack != null && LoadedBundles.ContainsKey(bundleName))
        {
            doneCallBack.Invoke(LoadedBundles[bundleName]);
        }
    }

    /// <summary>
    /// A missing or unreadable local file leaves the cache unchanged, which sends DoLoadBundle on
    /// to the server path.
    /// </summary>
    IEnumerator loadFromLocal(string uri, string bundleName, System.Action<AssetBundle> doneCallBack)
    {
        AssetBundleCreateRequest bundleLoadRequest = AssetBundle.LoadFromFileAsync(uri);

        yield return bundleLoadRequest;

        AssetBundle LoadedBundle = bundleLoadRequest.assetBundle;
        if (LoadedBundle == null)
        {
            yield break;
        }

        LoadedBundles.Add(bundleName, LoadedBundle);
    }

    IEnumerator loadFromURL(string url, string bundleName, uint version, System.Action<AssetBundle> doneCallBack)
    {
        Debug.Log("Load from url:" + url);

        // Unity's cache uses the version number to decide whether to download again; a CRC of 0
        // skips the checksum test.
        using (UnityWebRequest webRequest = UnityWebRequest.GetAssetBundle(url, version, 0))
        {
            AsyncOperation operation = webRequest.Send();

            // While the request runs, a progress event goes out once a frame with the bundle name
            // as sender and progress from 0 to 1.
            while (operation.progress < 1)
            {
                bundleName.RaiseEvent(EventNames.AssetBundleDownloading, operation.progress);

                yield return null;
            }

            // Any failure here ends the attempt with no cache entry, and DoLoadBundle then raises
            // the error event.
            if (webRequest.isError)
            {
                yield break;
            }

            AssetBundle LoadedBundle = ((DownloadHandlerAssetBundle)webRequest.downloadHandler).assetBundle;
            if (LoadedBundle == null)
            {
                yield break;
            }

            LoadedBundles.Add(bundleName, LoadedBundle);
        }
    }
}
