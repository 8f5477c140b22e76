// Stand-in for Unity's UnityEngine.EventSystems types the scripts use: event data, the pointer handler
// interfaces, EventTrigger and the UIBehaviour base. Input is not routed here: callers invoke the handlers.

namespace UnityEngine.EventSystems
{
    /// <summary>Marks a component that receives UI events.</summary>
    public interface IEventSystemHandler
    {
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IPointerEnterHandler : IEventSystemHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler : IEventSystemHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IBeginDragHandler : IEventSystemHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler : IEventSystemHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }

    /// <summary>Base of UI components.</summary>
    public partial class UIBehaviour : MonoBehaviour
    {
    }

    /// <summary>The scene's UI event dispatcher.</summary>
    public partial class EventSystem : UIBehaviour
    {
    }

    /// <summary>Data carried by a UI event.</summary>
    public partial class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
            this.eventSystem = eventSystem;
        }

        public EventSystem eventSystem { get; }
    }

    /// <summary>A pointer (mouse or touch) event: where it is, which pointer, and the cameras involved.</summary>
    public partial class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        public int pointerId { get; set; } = -1;

        public Vector2 position { get; set; }

        /// <summary>Camera of the raycaster that got the press (null for a screen-space overlay canvas).</summary>
        public Camera pressEventCamera { get; set; }

        /// <summary>Camera of the raycaster the pointer entered over.</summary>
        public Camera enterEventCamera { get; set; }
    }

    /// <summary>Forwards UI events to entries set up on it.</summary>
    public partial class EventTrigger : MonoBehaviour
    {
    }
}
