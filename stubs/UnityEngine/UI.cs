// Stand-in for Unity's UnityEngine.UI components the scripts use (Image, Text, Button, Slider, AspectRatioFitter)
// and UnityEngine.Events (UnityEvent, UnityAction): they keep their values; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    /// <summary>A parameterless callback.</summary>
    public delegate void UnityAction();

    /// <summary>A list of callbacks invoked together.</summary>
    public partial class UnityEvent
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);

        public void RemoveAllListeners() => listeners.Clear();

        /// <summary>Calls every listener in the order added.</summary>
        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray()) call();
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    /// <summary>Shows a sprite in a colour.</summary>
    public partial class Image : MonoBehaviour
    {
        public Color color { get; set; } = Color.white;
    }

    /// <summary>Shows a string.</summary>
    public partial class Text : MonoBehaviour
    {
        public string text { get; set; } = "";
    }

    /// <summary>A clickable button: a click (a host calls <c>onClick.Invoke()</c>) runs its listeners.</summary>
    public partial class Button : MonoBehaviour
    {
        public bool interactable { get; set; } = true;

        public UnityEvent onClick { get; private set; } = new UnityEvent();

        protected internal override void OnCloned(Component original)
        {
            onClick = new UnityEvent();
        }
    }

    /// <summary>A slider whose value stays in its 0..1 range.</summary>
    public partial class Slider : MonoBehaviour
    {
        private float current;

        public float value
        {
            get { return current; }
            set { current = Mathf.Clamp01(value); }
        }
    }

    /// <summary>Keeps a RectTransform at an aspect ratio.</summary>
    public partial class AspectRatioFitter : MonoBehaviour
    {
    }
}
