/*
 * Turns pointer presses on a UI element, or polled input callbacks, into one pressed state with
 * edge-triggered notifications. Pointer events, per-frame polling in Update and disabling all go
 * through PressExec, which changes isPress only on a real transition and then fires the matching
 * exec event. While pressed and logged in, each frame reports this button's type to
 * TouchButtonManager.SetNow.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace UGUI
{
    public class TouchButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public delegate void ButtonEvent();
        public delegate bool ButtonInputEvent();

        [SerializeField]
        protected TouchButtonManager.ButtonType buttonType;

        protected bool isPress;

        /// <summary>
        /// Polled every frame, and only when an up callback is also registered. A true result
        /// counts as a press.
        /// </summary>
        private event ButtonInputEvent m_ButtonDownEvent;
        public event ButtonInputEvent ButtonDownEvent
        {
            add
            {
                m_ButtonDownEvent += value;
            }
            remove
            {
                m_ButtonDownEvent -= value;
            }
        }

        private event ButtonInputEvent m_ButtonUpEvent;
        public event ButtonInputEvent ButtonUpEvent
        {
            add
            {
                m_ButtonUpEvent += value;
            }
            remove
            {
                m_ButtonUpEvent -= value;
            }
        }

        private event ButtonEvent m_ButtonDownExecEvent;
        public event ButtonEvent ButtonDownExecEvent
        {
            add
            {
                m_ButtonDownExecEvent += value;
            }
            remove
            {
                m_ButtonDownExecEvent -= value;
            }
        }

        private event ButtonEvent m_ButtonUpExecEvent;
        public event ButtonEvent ButtonUpExecEvent
        {
            add
            {
                m_ButtonUpExecEvent += value;
            }
            remove
            {
                m_ButtonUpExecEvent -= value;
            }
        }

        /// <summary>
        /// Nothing runs, not even polling, until NetManager exists and reports a login.
        /// </summary>
        protected virtual void Update()
        {
            if (!NetManager.inst)
                return;
            if (!NetManager.inst.isLogin)
                return;
            UpdateInputEvent();
            if (!isPress)
                return;
            TouchButtonManager.SetNow(buttonType);
        }

        /// <summary>
        /// Releasing here means a button disabled mid-press still raises its up event.
        /// </summary>
        protected virtual void OnDisable()
        {
            PressExec(false);
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            PressExec(true);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            PressExec(false);
        }

        private void UpdateInputEvent()
        {
            // Both callbacks must be set. Down is checked first, so if both return true in one
            // frame, the press wins.
            if (m_ButtonDownEvent == null || m_ButtonUpEvent == null)
                return;
            if (m_ButtonDownEvent())
            {
                PressExec(true);
            }
            else if (m_ButtonUpEvent())
            {
                PressExec(false);
            }
        }

        private void PressExec(bool press)
        {
            if (press)
            {
                // Repeated downs are ignored, so each exec event fires once per transition.
                if (isPress)
                    return;
                isPress = true;
                if (m_ButtonDownExecEvent != null)
                    m_ButtonDownExecEvent();
            }
            else
            {
                if (!isPress)
                    return;
                isPress = false;
                if (m_ButtonUpExecEvent != null)
                    m_ButtonUpExecEvent();
            }
        }
    }
}
