// Stand-in for Unity's SceneManager (not Unity's): scenes are layouts built in code, registered by
// name; a load at the end of the frame destroys the scene's objects (DontDestroyOnLoad aside).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        static readonly Dictionary<string, System.Action> layouts = new Dictionary<string, System.Action>();
        internal static string requested;

        public static string activeSceneName { get; private set; }

        /// <summary>The editor's part: the scene's layout, built when the scene loads.</summary>
        public static void Register(string sceneName, System.Action layout) => layouts[sceneName] = layout;

        public static void LoadScene(string sceneName) => requested = sceneName;

        internal static void LoadRequested()
        {
            if (requested == null) return;
            string sceneName = requested;
            requested = null;
            foreach (GameObject go in GameObject.all.ToList())
            {
                if (go.transform.parent == null && !go.keep) go.DestroyTree();
            }
            Debug.Log("Scene: " + sceneName);
            activeSceneName = sceneName;
            PlayerLoop.Build(layouts[sceneName]);
        }
    }
}
