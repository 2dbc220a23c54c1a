// Stand-in for the rest of the Unity engine that the scripts call (not the real engine): logging,
// Application, PlayerPrefs in a file, JsonUtility over Newtonsoft.Json, Resources from the output
// folder, asset bundles as zip archives or plain folders, and UI parts without a renderer.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        public static void LogException(Exception exception) => Console.WriteLine("Exception: " + exception.GetType().Name + ": " + exception.Message);
    }

    public enum RuntimePlatform { LinuxPlayer, Android, IPhonePlayer }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        /// <summary>
        /// Fixed in this stub; Unity returns the version set in the project's player settings.
        /// </summary>
        public static string version => "1.0.0";
        /// <summary>
        /// Always LinuxPlayer here, whatever the host runs on, unlike Unity, which reports the
        /// platform the player is running on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");

        /// <summary>The device's network: none when UNITY_NETWORK=none in the environment; settable by the tests.</summary>
        public static NetworkReachability internetReachability { get; set; } = Environment.GetEnvironmentVariable("UNITY_NETWORK") == "none"
            ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;

        /// <summary>Writes a blank placeholder PNG: there is no renderer.</summary>
        public static void CaptureScreenshot(string filename) => File.WriteAllBytes(filename, Sprite.BlankPng);

        /// <summary>
        /// Unity's Quit closes the player; here it only sets the flag that ends PlayerLoop.Run and
        /// RunUntilIdle after the current frame.
        /// </summary>
        public static void Quit() => PlayerLoop.quit = true;
    }

    public static class PlayerPrefs
    {
        /// <summary>The file that keeps the values (PLAYERPREFS in the environment, else playerprefs.json in the working folder).</summary>
        public static readonly string FilePath = Environment.GetEnvironmentVariable("PLAYERPREFS") ?? "playerprefs.json";
        static Dictionary<string, string> values;

        static Dictionary<string, string> Values => values ??= File.Exists(FilePath)
            ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();

        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out string value) ? value : defaultValue;

        /// <summary>
        /// Each change is written to the file at once, unlike Unity, which keeps changes in memory
        /// until Save or quitting.
        /// </summary>
        public static void SetString(string key, string value)
        {
            Values[key] = value;
            Save();
        }

        public static void DeleteKey(string key)
        {
            Values.Remove(key);
            Save();
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }

        public static void Save() => File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values));
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerSettings settings = new JsonSerializerSettings { ObjectCreationHandling = ObjectCreationHandling.Replace };
        /// <summary>
        /// Newtonsoft also fills public properties and skips private [SerializeField] fields,
        /// unlike Unity's JsonUtility, which reads only public and [SerializeField] fields.
        /// </summary>
        public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json, settings);
        public static void FromJsonOverwrite(string json, object objectToOverwrite) => JsonConvert.PopulateObject(json, objectToOverwrite, settings);
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    /// <summary>A sprite by name: no pixels.</summary>
    public class Sprite : Object
    {
        internal static readonly byte[] BlankPng = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAAC0lEQVR4nGNgAAIAAAUAAXpeqz8AAAAASUVORK5CYII=");
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
            string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            return file == null ? null : (T)AssetBundle.MakeAsset(typeof(T), Path.GetFileNameWithoutExtension(file), File.ReadAllBytes(file));
        }
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        public AssetBundle assetBundle { get; internal set; }
    }

    /// <summary>A zip archive (or, for a local bundle, a plain folder) of assets named by file name without extension.</summary>
    public class AssetBundle : Object
    {
        readonly Dictionary<string, byte[]> entries = new Dictionary<string, byte[]>();

        /// <summary>
        /// Loads at once, so the returned request has no task and is already done, while Unity
        /// loads in the background.
        /// </summary>
        public static AssetBundleCreateRequest LoadFromFileAsync(string path)
        {
            AssetBundle bundle = File.Exists(path) ? FromZip(File.ReadAllBytes(path)) : null;
            if (Directory.Exists(path))
            {
                bundle = new AssetBundle { name = Path.GetFileName(path) };
                foreach (string file in Directory.GetFiles(path, "*", SearchOption.AllDirectories))
                {
                    bundle.entries[Path.GetFileNameWithoutExtension(file)] = File.ReadAllBytes(file);
                }
            }
            return new AssetBundleCreateRequest { assetBundle = bundle };
        }

        internal static AssetBundle FromZip(byte[] data)
        {
            try
            {
                using (var zip = new ZipArchive(new MemoryStream(data)))
                {
                    var bundle = new AssetBundle();
                    foreach (ZipArchiveEntry entry in zip.Entries.Where(e => e.Name != string.Empty))
                    {
                        var bytes = new MemoryStream();
                        using (Stream s = entry.Open()) s.CopyTo(bytes);
                        bundle.entries[Path.GetFileNameWithoutExtension(entry.Name)] = bytes.ToArray();
                    }
                    return bundle;
                }
            }
            catch (InvalidDataException)
            {
                return null;
            }
        }

        /// <summary>
        /// The entry is made into whichever kind T asks for, unlike Unity, which gives null when
        /// the asset is of another type.
        /// </summary>
        public T LoadAsset<T>(string name) where T : Object
        {
            return entries.TryGetValue(name, out byte[] data) ? (T)MakeAsset(typeof(T), name, data) : null;
        }

        /// <summary>A TextAsset, a placeholder Sprite, or a ScriptableObject filled from the entry's JSON.</summary>
        internal static Object MakeAsset(Type type, string name, byte[] data)
        {
            string text = System.Text.Encoding.UTF8.GetString(data);
            if (type == typeof(TextAsset)) return new TextAsset { name = name, text = text };
            if (type == typeof(Sprite)) return new Sprite { name = name };
            ScriptableObject asset = ScriptableObject.CreateInstance(type);
            asset.name = name;
            JsonUtility.FromJsonOverwrite(text, asset);
            return asset;
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1f;
        public bool blocksRaycasts = true, interactable = true;
        internal override string Describe() => "alpha=" + alpha.ToString("0.##", CultureInfo.InvariantCulture);
    }

    public class Animator : Component
    {
        public string state { get; private set; }
        public void Play(string stateName) => state = stateName;
        internal override string Describe() => state == null ? null : "<" + state + ">";
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public void SetFloat(string name, float value) => floats[name] = value;
    }
}
