/*
 * Turns touch and pointer gestures on a full-screen UI panel into camera input that is handed each
 * frame to TouchButtonManager. The pointer handlers fill two finger slots, a screen-normalized
 * drag amount and a tap timestamp. Update then derives a pinch amount from the two slot positions
 * and lets the polled stick, zoom and reset delegates override or add to those values. Last, it
 * sends a camera-reset press, stick 1 analog data from the drag and stick 2 analog data from the
 * pinch. Nothing is processed until NetManager exists and reports a login.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UGUI
{
    public class TouchScreen : UIPanel,
        IDragHandler,
        IPointerClickHandler,
        IBeginDragHandler,
        IEndDragHandler
    {
        public class TapEvent : UnityEvent<Vector2> { }

        /// <summary>
        /// These delegates are polled once per frame for their return value. If several handlers
        /// are attached, C# gives back only the last handler's result.
        /// </summary>
        public delegate Vector2 StickInputEvent();
        public delegate float ZoomInputEvent();
        public delegate bool ResetInputEvent();

        private const float DoubleTapTime = 0.3f;

        private event StickInputEvent m_StickInputEvent;
        public event StickInputEvent stickInputEvent { add { m_StickInputEvent += value; } remove { m_StickInputEvent -= value; } }

        private event ZoomInputEvent m_ZoomInputEvent;
        public event ZoomInputEvent zoomInputEvent { add { m_ZoomInputEvent += value; } remove { m_ZoomInputEvent -= value; } }

        private event ResetInputEvent m_ResetInputEvent;
        public event ResetInputEvent resetInputEvent { add { m_ResetInputEvent += value; } remove { m_ResetInputEvent -= value; } }

        /// <summary>
        /// Each finger slot holds a pointer id, or -1 when free, and that pointer's position in the
        /// panel's local rect space. The first two drags fill these slots.
        /// </summary>
        private int fingerIdFirst = -1;
        private Vector2 fingerPosFirst = Vector2.zero;
        private int fingerIdSecond = -1;
        private Vector2 fingerPosSecond = Vector2.zero;

        private RectTransform rectTransform;
        public CanvasGroup canvasGroup { get; private set; }

        private Vector2 dragValue = Vector2.zero;
        private Vector2 prevInputPos = Vector2.zero;
        private float pinchDelta;
        /// <summary>
        /// A value of -1 means there is no baseline distance yet, so the first frame of a
        /// two-finger pinch yields a zero delta.
        /// </summary>
        private float prevPinchDist;
        private float lastTouchTime;
        private bool isDoubleTap;

        private TapEvent _onTap = new TapEvent();
        public virtual TapEvent onTap { get { return _onTap; } }

        public static TouchScreen Create()
        {
            return UIUtil.CreatePanelUI<TouchScreen>("TouchScreen", CanvasManager.Layer.Static);
        }

        void Awake()
        {
            rectTransform = this.RectTransform();
            canvasGroup = this.CanvasGroup();
        }

        void Update()
        {
            if (!NetManager.inst)
            {
                return;
            }

            if (!NetManager.inst.isLogin)
            {
                return;
            }

            // The pinch runs before the delegates, so a nonzero zoom value from UpdateInputEvent
            // replaces the touch pinch for this frame.
            UpdatePinch();

            UpdateInputEvent();

            if (isDoubleTap)
            {
                TouchButtonManager.SetNow(TouchButtonManager.ButtonType.CameraReset);
                isDoubleTap = false;
            }

            if (dragValue.sqrMagnitude > 0)
            {
                TouchButtonManager.SetAnalogData((int)TouchButtonManager.StyckTipe.Styck1, dragValue);
            }

            if (pinchDelta != 0)
            {
                TouchButtonManager.SetAnalogData((int)TouchButtonManager.StyckTipe.Styck2, new Vector2(0, pinchDelta));
            }
        }

        void OnDisable()
        {
            CancelTouch();
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // Taps are ignored while a one-finger drag is in progress.
            if (fingerIdFirst >= 0)
            {
                return;
            }

            if (fingerIdSecond < 0)
            {
                // With taps at 10.0 s and 10.2 s, 10.2 is below 10.0 + 0.3, so the second tap sets
                // isDoubleTap and Update sends a camera reset.
                if (Time.time < lastTouchTime + DoubleTapTime)
                {
                    isDoubleTap = true;
                }

                lastTouchTime = Time.time;
            }
            else
            {
                // A tap made while a second finger is held clears the timestamp, so that tap
                // cannot begin a double tap.
                lastTouchTime = 0;
            }

            onTap.Invoke(eventData.position);
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            if (fingerIdFirst < 0)
            {
                fingerIdFirst = eventData.pointerId;
                RectTransformUtility.ScreenPointToLocalPointInRectangle(
                    rectTransform,
                    eventData.position,
                    CanvasManager.instance.uiCamera,
                    out fingerPosFirst
                );
            }
            else if (fingerIdSecond < 0)
            {
                fingerIdSecond = eventData.pointerId;
                RectTransformUtility.ScreenPointToLocalPointInRectangle(
                    rectTransform,
                    eventData.position,
                    CanvasManager.instance.uiCamera,
                    out fingerPosSecond
                );
            }

            // With two fingers down the gesture is a pinch, so drag movement is dropped. Otherwise
            // the pixel delta is divided by the screen size, so 108 px on a 1080-wide screen adds
            // 0.1.
            if (fingerIdFirst >= 0 && fingerIdSecond >= 0)
            {
                dragValue = Vector2.zero;
            }
            else
            {
                Vector2 delta = eventData.delta;
                delta.x /= Screen.width;
                delta.y /= Screen.height;
                // The value keeps adding up over the whole drag and is cleared only by a pinch, by
                // the last finger lifting, by CancelTouch, or by the stick delegate.
                dragValue += delta;
            }
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (fingerIdFirst == eventData.pointerId)
            {
                RectTransformUtility.ScreenPointToLocalPointInRectangle(
                    rectTransform,
                    eventData.position,
                    CanvasManager.instance.uiCamera,
                    out fingerPosFirst
                );
            }
            else if (fingerIdSecond == eventData.pointerId)
            {
                RectTransformUtility.ScreenPointToLocalPointInRectangle(
                    rectTransform,
                    eventData.position,
                    CanvasManager.instance.uiCamera,
                    out fingerPosSecond
                );
            }

            if (fingerIdFirst >= 0 && fingerIdSecond >= 0)
            {
                dragValue = Vector2.zero;
            }
            else
            {
                Vector2 delta = eventData.delta;
                delta.x /= Screen.width;
                delta.y /= Screen.height;
                dragValue += delta;
            }
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            if (fingerIdFirst == eventData.pointerId)
            {
                fingerIdFirst = -1;
                fingerPosFirst = Vector2.zero;
            }
            else if (fingerIdSecond == eventData.pointerId)
            {
                fingerIdSecond = -1;
                fingerPosSecond = Vector2.zero;
            }

            // Lifting one finger of a pinch leaves the other finger in its slot, and its later
            // drag events add to dragValue again.
            if (fingerIdFirst < 0 && fingerIdSecond < 0)
            {
                dragValue = Vector2.zero;
            }
        }

        private void CancelTouch()
        {
            // Clearing all finger state while disabled stops half-finished drags from leaving
            // slots taken when the panel is enabled again.
            fingerIdFirst = -1;
            fingerPosFirst = Vector2.zero;
            fingerIdSecond = -1;
            fingerPosSecond = Vector2.zero;
            dragValue = Vector2.zero;
            lastTouchTime = 0;
        }

        private void UpdateInputEvent()
        {
            if (m_StickInputEvent != null)
            {
                Vector2 dragValue = m_StickInputEvent();
                // A nonzero stick value replaces the touch drag. When the stick returns to zero,
                // dragValue is cleared only once, so later touch drags are not wiped every frame.
                if (dragValue.sqrMagnitude > 0)
                {
                    prevInputPos = dragValue;
                    this.dragValue = dragValue;
                }
                else if (prevInputPos != Vector2.zero)
                {
                    prevInputPos = this.dragValue = Vector2.zero;
                }
            }

            if (m_ZoomInputEvent != null)
            {
                float pinchDelta = m_ZoomInputEvent();
                if (pinchDelta != 0)
                {
                    this.pinchDelta = pinchDelta;
                }
            }

            if (m_ResetInputEvent != null)
            {
                // The OR keeps a double tap found earlier in the same frame.
                isDoubleTap |= m_ResetInputEvent();
            }
        }

        private void UpdatePinch()
        {
            if (fingerIdFirst >= 0 && fingerIdSecond >= 0)
            {
                float pinchDist = (fingerPosFirst - fingerPosSecond).magnitude;
                if (prevPinchDist >= 0)
                {
                    // For example, a finger distance that grows from 200 to 250 local units
                    // between frames gives (250 - 200) × 0.01 = 0.5.
                    pinchDelta = (pinchDist - prevPinchDist) * 0.01f;
                }
                else
                {
                    pinchDelta = 0;
                }

                prevPinchDist = pinchDist;
            }
            else
            {
                // Both values are reset whenever fewer than two fingers are down, so a zoom
                // delegate value lasts for a single frame only.
                prevPinchDist = -1;
                pinchDelta = 0;
            }
        }
    }
}
