/*
 * Drives an on-screen joystick from pointer input. A press moves the background under the pointer,
 * records that pointer's id and camera, and starts tracking. While tracking, Update polls the
 * pointer and OnDrag follows its drags: both move the knob, clamp it to half the background width
 * and broadcast the direction from the background centre whenever it changes. Releasing the
 * tracked pointer recentres the knob and broadcasts UI_JOYSTICK_UP. On mobile the background and
 * knob are forced visible on startup, on enable and after each release.
 */
using Game;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ETModel
{
    [RequireComponent(typeof(AspectRatioFitter))]
    [RequireComponent(typeof(Image))]
    public class UIJoystick:MonoBehaviour,IPointerDownHandler,IPointerUpHandler,IDragHandler
    {

        public RectTransform Background;
        public RectTransform Knob;

        /// <summary>
        /// 骞冲潎鍊?
        /// </summary>
        public float offset;

        /// <summary>
        /// Briefly the pointer's world position, then the unit direction from the background centre
        /// to the pointer, which is the value broadcast.
        /// </summary>
        private Vector2 PointPosition;
        private Vector2 lastPosition;

        /// <summary>
        /// Taken from the press event; while it is null the knob is never moved.
        /// </summary>
        private Camera m_Camera;

        private bool bIsEnabled;

        /// <summary>
        /// int.MinValue means no pointer is tracked.
        /// </summary>
        private int trackedPointerId = int.MinValue;
        private RectTransform bgTrans = new RectTransform();

        public void Awake()
        {
            bgTrans = Background;
            ShowJoystickVisualIfMobile();
        }
        private void Start()
        {
            ShowJoystickVisualIfMobile();
        }
        private void OnEnable()
        {
            ShowJoystickVisualIfMobile();
        }
        private void ShowJoystickVisualIfMobile()
        {
            if (!RuntimePlatformHelper.IsMobile)
            {
                return;
            }
            if (Background != null && !Background.gameObject.activeSelf)
            {
                Background.gameObject.SetActive(true);
            }
            if (Knob != null && !Knob.gameObject.activeSelf)
            {
                Knob.gameObject.SetActive(true);
            }
        }
        /// <summary>
        /// int.MinValue, the released state, is also negative and would read the mouse, but Update
        /// only calls this while bIsEnabled is true.
        /// </summary>
        private Vector3 GetTrackedScreenPosition()
        {
            // Mouse pointers have negative ids; a touch is followed through its own finger.
            if (trackedPointerId < 0)
            {
                return Input.mousePosition;
            }
            for (int i = 0; i < Input.touchCount; i++)
            {
                Touch touch = Input.GetTouch(i);
                if (touch.fingerId == trackedPointerId)
                {
                    return touch.position;
                }
            }
            // The finger has left the screen; Update skips a zero position.
            return Vector3.zero;
        }
        /// <summary>
        /// The knob is first placed at the pointer's world point; if its anchored offset then
        /// exceeds half the background width, it is pulled back onto that radius along the pointer
        /// direction. Example: width 200 and offset (150, 0) give 150 &gt; 100, so the knob is set
        /// to (100, 0).
        /// </summary>
        private void ApplyKnobFromScreen(Vector3 screenPos)
        {
            if (m_Camera==null)
            {
                return;
            }
            Vector2 _temp=Background.position;
            PointPosition = m_Camera.ScreenToWorldPoint(screenPos);
            Knob.position = PointPosition;
            PointPosition = (PointPosition - _temp).normalized;
            _temp=Knob.anchoredPosition3D;
            if (_temp.magnitude>Background.rect.width*0.5f)
            {
                Knob.anchoredPosition3D = PointPosition * Background.rect.width * 0.5f;
            }
            if (lastPosition!=PointPosition)
            {
                lastPosition = PointPosition;
                Game.EventManager.BroadcastEvent("UI_JOYSTICK_VALUE", new Vector2(PointPosition.x, PointPosition.y));
            }
        }
        public void Update()
        {
            if (!bIsEnabled)
            {
                return;
            }

            Vector3 trackedScreenPos = GetTrackedScreenPosition();
            // Screen (0, 0) would map to the bottom-left corner, so it is treated as no finger
            // rather than as a position.
            if (trackedScreenPos == Vector3.zero)
            {
                return;
            }

            ApplyKnobFromScreen(trackedScreenPos);
        }
        public void OnDrag(PointerEventData eventData)
        {
            if (!bIsEnabled || eventData == null)
            {
                return;
            }
            // Drags from any other pointer, such as a second finger, are ignored.
            if (eventData.pointerId != trackedPointerId)
            {
                return;
            }

            ApplyKnobFromScreen(eventData.position);
        }
        public void OnPointerDown(PointerEventData eventData)
        {
            Background.gameObject.SetActive(true);
            if (Knob!=null)
            {
                Knob.gameObject.SetActive(true);
            }
            // Without event data the id becomes -1, which is negative, so GetTrackedScreenPosition
            // reads Input.mousePosition.
            trackedPointerId = eventData != null ? eventData.pointerId : -1;
            // The press camera is preferred over the enter camera; null event data leaves the
            // camera null, so that press moves nothing.
            m_Camera = eventData != null
                ? (eventData.pressEventCamera != null ? eventData.pressEventCamera : eventData.enterEventCamera)
                : null;
            Vector3 trackedScreenPos = eventData != null ? (Vector3)eventData.position : GetTrackedScreenPosition();
            if (m_Camera != null)
            {
                Background.position = m_Camera.ScreenToWorldPoint(trackedScreenPos);
            }
            bIsEnabled = true;
            Game.EventManager.BroadcastEvent("UI_JOYSTICK_DOWN");
        }
        public void OnPointerUp(PointerEventData eventData)
        {
            // While a pointer is tracked, a release from a different pointer is ignored; null
            // event data always releases.
            if (eventData!=null&&trackedPointerId!=int.MinValue&&eventData.pointerId!=trackedPointerId)
            {
                return;
            }
            if (!RuntimePlatformHelper.IsMobile)
            {
                Background.gameObject.SetActive(false);
            }
            bIsEnabled = false;
            trackedPointerId = int.MinValue;
            PointPosition = new Vector2(0, 0);
            Game.EventManager.BroadcastEvent("UI_JOYSTICK_UP");
            // The background returns to its anchored origin first, so the knob then snaps to that
            // new centre.
            Background.anchoredPosition3D = Vector3.zero;
            Knob.transform.position = Background.position;
            ShowJoystickVisualIfMobile();
        }
        private void RegisterEvent()
        {
            var trigger = this.gameObject.GetComponent<UGUITriggerProxy>();
            trigger.OnPointerDownEvent += delegate () { OnPointerDown(null); };
            trigger.OnPointerUpEvent += delegate () { OnPointerUp(null); };
        }

    }
}
