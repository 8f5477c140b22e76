/*
 * Forwards Unity UI drag and pointer events on this object to assignable callbacks, so other code
 * can react without implementing the event interfaces itself. Each handler invokes its matching
 * Action and ignores the event data, and an unassigned Action turns that event into a no-op.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
namespace ETModel
{
    /// <summary>
    /// The required Image is a Graphic that UI raycasts can hit, which is how this object receives
    /// these events.
    /// </summary>
    [RequireComponent(typeof(Image))]
    [RequireComponent(typeof(EventTrigger))]
    public class UGUITriggerProxy : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
    {
        /// <summary>
        /// Each property holds one delegate value; plain assignment replaces any earlier callback,
        /// while += combines them.
        /// </summary>
        public Action OnBeginDragEvent { get; set; }
        public Action OnEndDragEvent { get; set; }
        public Action OnPointerEnterEvent { get; set; }
        public Action OnPointerExitEvent { get; set; }
        public Action OnPointerDownEvent { get; set; }
        public Action OnPointerUpEvent { get; set; }
        public Action OnPointerClickEvent { get; set; }

        public void OnBeginDrag(PointerEventData eventData)
        {
            OnBeginDragEvent?.Invoke();
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            OnEndDragEvent?.Invoke();
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            OnPointerClickEvent?.Invoke();
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            OnPointerDownEvent?.Invoke();
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            OnPointerEnterEvent?.Invoke();
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            OnPointerExitEvent?.Invoke();
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            OnPointerUpEvent?.Invoke();
        }
    }
}
