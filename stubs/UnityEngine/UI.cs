// Stand-in for Unity's UnityEngine.UI components the scripts use (Graphic, Image, Text, Button, Slider,
// AspectRatioFitter) and UnityEngine.Events (UnityEvent, UnityAction): they keep their values; nothing is drawn.
using System.Collections.Generic;
using UnityEngine.EventSystems;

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

    /// <summary>Base of drawable UI elements: a colour.</summary>
    public partial class Graphic : UIBehaviour
    {
        public Color color { get; set; } = new Color(1f, 1f, 1f, 1f);
    }

    /// <summary>A graphic that masks can clip.</summary>
    public partial class MaskableGraphic : Graphic
    {
    }

    /// <summary>Shows a sprite.</summary>
    public partial class Image : MaskableGraphic
    {
    }

    /// <summary>Shows a string.</summary>
    public partial class Text : MaskableGraphic
    {
        public string text { get; set; } = "";
    }

    /// <summary>Base of interactive controls.</summary>
    public partial class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    /// <summary>A clickable button: a click invokes <see cref="onClick"/> while it is interactable and active.</summary>
    public partial class Button : Selectable, IPointerClickHandler
    {
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            if (interactable && isActiveAndEnabled) onClick.Invoke();
        }

        /// <summary>The event a click raises.</summary>
        public class ButtonClickedEvent : UnityEvent
        {
        }

        protected internal override void OnCloned(Component original)
        {
            onClick = new ButtonClickedEvent();
        }
    }

    /// <summary>A slider whose value stays in its 0..1 range.</summary>
    public partial class Slider : Selectable
    {
        private float current;

        public float value
        {
            get { return current; }
            set { current = Mathf.Clamp01(value); }
        }
    }

    /// <summary>Keeps a RectTransform at an aspect ratio.</summary>
    public partial class AspectRatioFitter : UIBehaviour
    {
    }
}
