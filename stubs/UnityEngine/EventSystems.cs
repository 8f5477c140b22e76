// Stand-in for Unity's UnityEngine.EventSystems types the scripts use: pointer event data, the pointer handler
// interfaces and EventTrigger. Input is not routed here: a host invokes the handlers.

namespace UnityEngine.EventSystems
{
    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IPointerEnterHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public interface IDragHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IBeginDragHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }

    /// <summary>A pointer (mouse or touch) event: where it is, which pointer, and the cameras involved.</summary>
    public partial class PointerEventData
    {
        public int pointerId { get; set; }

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
