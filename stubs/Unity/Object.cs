// Stand-in for the Unity engine's object model (not the real engine): GameObject, Component,
// MonoBehaviour, Transform and ScriptableObject, with Unity's "destroyed equals null" rule, prefab
// copies and the serializer's non-null lists.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull == bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        /// <summary>
        /// Only the name, where Unity also appends the type in parentheses.
        /// </summary>
        public override string ToString() => name;

        /// <summary>
        /// Destroys at once, where Unity waits until the end of the current frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject go) go.DestroyTree();
            else if (obj is Component c && !c.destroyed) c.gameObject.RemoveComponent(c);
            else if (!(obj is null)) obj.destroyed = true;
        }

        /// <summary>
        /// Unity accepts only root objects and warns otherwise; here the whole hierarchy under the
        /// object's root is kept instead.
        /// </summary>
        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.keep = true;
        }

        /// <summary>Deep copy of the original's object tree; references inside the tree point at the copies.</summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<object, object>();
            // The copy keeps the original's name, where Unity adds (Clone).
            GameObject copy = source.CopyTree(map);
            foreach (KeyValuePair<object, object> pair in map)
            {
                // Every field is copied, including private ones without [SerializeField], but not
                // those declared on MonoBehaviour; Unity copies only serialized fields.
                if (pair.Key is Component from && !(from is Transform)) Serialized.Copy(from, pair.Value, map);
            }
            PlayerLoop.SetTreeActive(copy, copy.activeInHierarchy);
            return (T)map[original];
        }
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal bool keep, asset;

        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }
        public GameObject gameObject => this;
        public bool activeInHierarchy => !destroyed && activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        internal bool isAsset => transform.root.gameObject.asset;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            all.Add(this);
        }

        /// <summary>A prefab: an asset outside the scene, with no lifecycle, not found by Find.</summary>
        public static GameObject Prefab(string name) => new GameObject(name) { asset = true };

        public static GameObject Find(string path)
        {
            string[] parts = path.Trim('/').Split('/');
            return all.FirstOrDefault(go => go.activeInHierarchy && !go.isAsset && go.IsAt(parts));
        }

        bool IsAt(string[] parts)
        {
            Transform t = transform;
            for (int i = parts.Length - 1; i >= 0; i--, t = t.parent)
            {
                if (t == null || t.name != parts[i]) return false;
            }
            return true;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(required.type) == null) AddComponent(required.type);
            }
            Component c = Attach(type);
            Serialized.Fill(c, 0);
            PlayerLoop.Activate(c);
            return c;
        }

        internal Component Attach(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);

        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return null;
            return GetComponent(type) ?? transform.children.Select(t => t.gameObject.GetComponentInChildren(type, includeInactive)).FirstOrDefault(c => c != null);
        }

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            bool was = activeInHierarchy;
            activeSelf = value;
            if (was != activeInHierarchy) PlayerLoop.SetTreeActive(this, activeInHierarchy);
        }

        internal GameObject CopyTree(Dictionary<object, object> map)
        {
            var copy = new GameObject(name) { activeSelf = activeSelf };
            map[this] = copy;
            map[transform] = copy.transform;
            foreach (Component c in components.Where(c => !(c is Transform))) map[c] = copy.Attach(c.GetType());
            foreach (Transform child in transform.children) child.gameObject.CopyTree(map).transform.SetParent(copy.transform, false);
            return copy;
        }

        internal void DestroyTree()
        {
            if (destroyed) return;
            foreach (Transform child in transform.children.ToList()) child.gameObject.DestroyTree();
            foreach (Component c in components.ToList()) RemoveComponent(c);
            transform.SetParent(null, false);
            destroyed = true;
            all.Remove(this);
        }

        internal void RemoveComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                PlayerLoop.Disable(mb);
                if (mb.awoken) PlayerLoop.Call(mb, "OnDestroy");
            }
            components.Remove(c);
            c.destroyed = true;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public Component GetComponentInChildren(Type type, bool includeInactive) => gameObject.GetComponentInChildren(type, includeInactive);

        /// <summary>What the host's screen shows of this component, or null.</summary>
        internal virtual string Describe() => null;
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        public Transform parent { get; private set; }
        public Transform root => parent == null ? this : parent.root;

        /// <summary>
        /// worldPositionStays is ignored, since transforms here hold no position.
        /// </summary>
        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
        }

        public void SetAsLastSibling()
        {
            parent?.children.Remove(this);
            parent?.children.Add(this);
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started, live;

        public Coroutine StartCoroutine(IEnumerator routine) => PlayerLoop.StartCoroutine(this, routine);
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        /// <summary>
        /// Unity names a new instance with an empty string and calls its Awake and OnEnable; this
        /// stub names it after the type and calls neither.
        /// </summary>
        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type);
            so.name = type.Name;
            Serialized.Fill(so, 0);
            return so;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    public abstract class PropertyAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenu : Attribute
    {
        public string fileName, menuName;
        public int order;
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public readonly Type type;
        public RequireComponent(Type type) { this.type = type; }
    }

    /// <summary>The editor's part: sets a serialized field the way a scene file would.</summary>
    public static class Inspector
    {
        public static void Set(object target, string field, object value) => Serialized.Field(target.GetType(), field).SetValue(target, value);
    }

    static class Serialized
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static FieldInfo Field(Type type, string name) => type.GetField(name, Fields) ?? Field(type.BaseType, name);

        static IEnumerable<FieldInfo> AllFields(Type type)
        {
            for (; type != typeof(Component) && type != typeof(Object) && type != typeof(object); type = type.BaseType)
            {
                foreach (FieldInfo f in type.GetFields(Fields)) yield return f;
            }
        }

        /// <summary>As Unity's serializer does, serialized lists, arrays and [Serializable] classes are never null.</summary>
        internal static void Fill(object target, int depth)
        {
            foreach (FieldInfo f in AllFields(target.GetType()))
            {
                Type t = f.FieldType;
                // Public fields count as serialized even when marked [NonSerialized] or readonly,
                // which Unity's serializer skips.
                bool serialized = f.IsPublic || f.IsDefined(typeof(SerializeField));
                bool made = t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                    || (t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null);
                if (!serialized || !made || depth > 5 || f.GetValue(target) != null) continue;
                object value = t.IsArray ? Array.CreateInstance(t.GetElementType(), 0) : Activator.CreateInstance(t);
                f.SetValue(target, value);
                if (!t.IsArray && !(value is IList)) Fill(value, depth + 1);
            }
        }

        internal static void Copy(object from, object to, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in AllFields(from.GetType()))
            {
                if (f.DeclaringType == typeof(MonoBehaviour)) continue;
                object value = f.GetValue(from);
                if (value is IList list && (value is Array || value.GetType().IsGenericType))
                {
                    IList copy = value is Array array ? (IList)array.Clone() : (IList)Activator.CreateInstance(value.GetType());
                    for (int i = 0; i < list.Count; i++)
                    {
                        object item = list[i] != null && map.ContainsKey(list[i]) ? map[list[i]] : list[i];
                        if (copy is Array) copy[i] = item; else copy.Add(item);
                    }
                    value = copy;
                }
                else if (value != null && map.ContainsKey(value))
                {
                    value = map[value];
                }
                f.SetValue(to, value);
            }
        }
    }
}
