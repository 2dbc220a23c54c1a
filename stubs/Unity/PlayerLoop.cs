// Stand-in for Unity's player loop (not the real engine): Awake, OnEnable, Start, Update, OnDisable
// and OnDestroy as Unity calls them, coroutines, tweens and scene loads, one frame at a time for the
// host and the tests; Time and Input fed from the real clock and the host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;

namespace UnityEngine
{
    public class Coroutine
    {
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal MonoBehaviour owner;
        internal object waitingFor;
        internal bool done;
    }

    public class AsyncOperation
    {
        internal System.Threading.Tasks.Task task;
        internal volatile float loaded;
        public bool isDone => task == null || task.IsCompleted;
        public float progress => isDone ? 1f : loaded;
    }

    public static class PlayerLoop
    {
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static List<Component> building;
        static DateTime lastFrame = DateTime.UtcNow;
        public static bool quit;

        internal static void Activate(Component c)
        {
            if (building != null) building.Add(c);
            else if (c is MonoBehaviour mb && c.gameObject.activeInHierarchy && !c.gameObject.isAsset) Enable(mb);
        }

        /// <summary>Builds a scene: its objects are wired first, then woken in the order they were made.</summary>
        internal static void Build(System.Action layout)
        {
            building = new List<Component>();
            try
            {
                layout();
            }
            finally
            {
                List<Component> made = building;
                building = null;
                foreach (Component c in made) if (!c.destroyed) Activate(c);
            }
        }

        internal static void SetTreeActive(GameObject go, bool active)
        {
            if (building != null || go.isAsset) return;
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
            {
                if (mb.destroyed) continue;
                if (active) Enable(mb); else Disable(mb);
            }
            foreach (Transform child in go.transform.children.ToList())
            {
                if (child.gameObject.activeSelf) SetTreeActive(child.gameObject, active);
            }
        }

        static void Enable(MonoBehaviour mb)
        {
            if (mb.live) return;
            if (!mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake");
            }
            if (mb.destroyed) return;
            mb.live = true;
            Call(mb, "OnEnable");
        }

        internal static void Disable(MonoBehaviour mb)
        {
            if (!mb.live) return;
            mb.live = false;
            Call(mb, "OnDisable");
        }

        internal static void Call(MonoBehaviour mb, string method)
        {
            MethodInfo m = mb.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
            try
            {
                m?.Invoke(mb, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            while (!co.done)
            {
                if (co.owner == null || !co.owner.gameObject.activeInHierarchy)
                {
                    co.done = true;
                    break;
                }
                if (co.waitingFor is AsyncOperation op && !op.isDone || co.waitingFor is Coroutine other && !other.done) return;
                co.waitingFor = null;
                IEnumerator top = co.stack.Peek();
                try
                {
                    if (!top.MoveNext())
                    {
                        co.stack.Pop();
                        co.done = co.stack.Count == 0;
                        continue;
                    }
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    co.done = true;
                    break;
                }
                if (top.Current is IEnumerator nested)
                {
                    co.stack.Push(nested);
                    continue;
                }
                // Any other yielded value, null included, resumes on the next frame, whereas
                // Unity's timed yields such as WaitForSeconds wait their time.
                co.waitingFor = top.Current;
                return;
            }
            coroutines.Remove(co);
        }

        static List<MonoBehaviour> Behaviours() => GameObject.all.ToList()
            .Where(go => go.activeInHierarchy && !go.isAsset)
            .SelectMany(go => go.components.OfType<MonoBehaviour>()).ToList();

        /// <summary>One frame: Start for new behaviours, Update, coroutines, tweens, then a requested scene load.</summary>
        public static void RunFrame()
        {
            DateTime now = DateTime.UtcNow;
            // Taken from the wall clock without Unity's maximumDeltaTime cap, so a slow frame, or
            // the first one after a pause, gives a large step.
            Time.deltaTime = (float)(now - lastFrame).TotalSeconds;
            lastFrame = now;
            Input.BeginFrame();
            List<MonoBehaviour> behaviours = Behaviours();
            foreach (MonoBehaviour mb in behaviours)
            {
                if (mb.live && !mb.started)
                {
                    mb.started = true;
                    Call(mb, "Start");
                }
            }
            foreach (MonoBehaviour mb in behaviours) if (mb.live && mb.started) Call(mb, "Update");
            foreach (Coroutine co in coroutines.ToList()) Step(co);
            DG.Tweening.DOTween.Step(Time.deltaTime);
            SceneManagement.SceneManager.LoadRequested();
        }

        public static bool Idle => coroutines.Count == 0 && DG.Tweening.DOTween.tweens.Count == 0
            && SceneManagement.SceneManager.requested == null && Behaviours().All(mb => mb.started);

        /// <summary>Runs frames about 60 a second until nothing is pending (coroutines, tweens, a scene load) or the time is up.</summary>
        public static void RunUntilIdle(double maxSeconds)
        {
            DateTime end = DateTime.UtcNow.AddSeconds(maxSeconds);
            do
            {
                RunFrame();
                Thread.Sleep(15);
            } while (!quit && !Idle && DateTime.UtcNow < end);
        }

        public static void Run(double seconds)
        {
            DateTime end = DateTime.UtcNow.AddSeconds(seconds);
            while (!quit && DateTime.UtcNow < end)
            {
                RunFrame();
                Thread.Sleep(15);
            }
        }

        /// <summary>Destroys every object, those kept across scenes too, and drops what is pending.</summary>
        public static void Reset()
        {
            foreach (GameObject go in GameObject.all.ToList()) if (go.transform.parent == null) go.DestroyTree();
            coroutines.Clear();
            DG.Tweening.DOTween.KillAll();
            SceneManagement.SceneManager.requested = null;
            quit = false;
        }

        /// <summary>The screen: the active objects with their texts, sprites, alpha and animator states.</summary>
        public static string Screen()
        {
            var sb = new StringBuilder();
            foreach (GameObject go in GameObject.all.Where(g => g.transform.parent == null && !g.isAsset)) Print(go, 0, sb);
            return sb.ToString();
        }

        static void Print(GameObject go, int depth, StringBuilder sb)
        {
            if (!go.activeSelf) return;
            sb.Append(' ', depth * 2).Append(go.name);
            foreach (Component c in go.components) if (c.Describe() != null) sb.Append(' ').Append(c.Describe());
            sb.AppendLine();
            foreach (Transform child in go.transform.children) Print(child.gameObject, depth + 1, sb);
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    /// <summary>
    /// Numbered in declaration order rather than with Unity's KeyCode values, so casts to or from
    /// int give other numbers.
    /// </summary>
    public enum KeyCode { None, Escape, Return, Space, A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public static class Input
    {
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>(), next = new HashSet<KeyCode>();
        static bool mouseDown, mouseNext;

        public static Vector3 mousePosition { get; private set; }
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        /// <summary>
        /// Only button 0 is reported, and a press set by the host lasts exactly one frame.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;

        /// <summary>The host: the key is down on the next frame.</summary>
        public static void PressKey(KeyCode key) => next.Add(key);

        /// <summary>The host: a press (mouse button 0 or a touch) on the next frame.</summary>
        public static void PressScreen(Vector3 position)
        {
            mouseNext = true;
            mousePosition = position;
        }

        internal static void BeginFrame()
        {
            down.Clear();
            down.UnionWith(next);
            next.Clear();
            mouseDown = mouseNext;
            mouseNext = false;
        }
    }
}
