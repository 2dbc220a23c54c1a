// Stand-in for Unity's UI, UnityEvent and TextMesh Pro (not the real packages): texts, images and
// buttons without a renderer; the host's screen prints what they hold.
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
        internal override string Describe() => "\"" + text + "\"";
    }

    public class Image : Component
    {
        public Sprite sprite;
        internal override string Describe() => sprite == null ? null : "[" + sprite.name + "]";
    }

    public class Button : Component { }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [System.Serializable]
    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => calls.Add(call);
        public void Invoke() => calls.ForEach(call => call());
    }
}

namespace TMPro
{
    public class TMP_Text : Component
    {
        public string text;
        internal override string Describe() => "\"" + text + "\"";
    }

    public class TextMeshProUGUI : TMP_Text { }
}
