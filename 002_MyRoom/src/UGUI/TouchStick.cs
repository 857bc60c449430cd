/*
 * Runs an on-screen analog stick that writes a vector to TouchButtonManager analog slot 0 each
 * frame, but only while NetManager reports a login. Pointer events turn screen positions into the
 * glow's parent space and set touchPos. Subscribers to stickInputEvent are polled in Update, and a
 * non-zero result from them overrides the pointer. The glow follows the touch, then eases back to
 * the centre after release. OnDisable and ResetStick clear all of this shared state.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UGUI
{
    public class TouchStick : MonoBehaviour, IDragHandler, IPointerDownHandler, IPointerUpHandler
    {	
	    /// <summary>
	    /// Returns an analog vector; any non-zero length counts as active input and is scaled by
	    /// GlowRadius.
	    /// </summary>
	    public delegate Vector2 StickInputEvent();

        [SerializeField]
        private RectTransform glowRectTrans;

        private Vector2 touchPos = Vector2.zero;

        private Vector2 glowPos = Vector2.zero;

        private Vector2 prevInputPos = Vector2.zero;

        private bool isTouch;    

        private const float GlowRadius = 100;

        private const float CancelRadius = 500;

        private const float GlowSpeed = 3.5f;

        private const float NormalizeFactor = 0.01f;

        private RectTransform glowParentTra;    

        public event StickInputEvent stickInputEvent
	    {
		    add   { m_StickInputEvent += value; }
		    remove{ m_StickInputEvent -= value; }
	    }	    

	    private event StickInputEvent m_StickInputEvent;
		
        private void Awake()
        {
            // Positions are taken in the parent's space so that they match the glow's
            // anchoredPosition directly.
            glowParentTra = glowRectTrans.parent.RectTransform();
        }

        private void Update()
        {
            if ( NetManager.inst )
            {
                if ( NetManager.inst.isLogin )
                {
                    UpdateInputEvent();
                    
                    // Clamps to the stick edge. For example, a touch at (300,400) with length 500
                    // becomes (60,80).
                    if ( touchPos.sqrMagnitude > GlowRadius * GlowRadius )
                    {
                        touchPos = touchPos.normalized * GlowRadius;
                    }

                    // The scale maps the clamp radius to length 1, so (60,80) is sent as
                    // (0.6,0.8).
                    TouchButtonManager.SetAnalogData(0, touchPos * NormalizeFactor);

                    if ( isTouch )
                    {
                        glowRectTrans.anchoredPosition = glowPos = touchPos;
                    }
                    else if ( glowPos != Vector2.zero )
                    {
                        // Each frame moves 3.5×deltaTime of the way home; unscaled time keeps the
                        // motion going when timeScale is zero.
                        glowPos = Vector2.Lerp(glowPos, Vector2.zero, GlowSpeed * Time.unscaledDeltaTime);
                        
                        if(glowPos.sqrMagnitude < 0.004f)
                        {
                            ResetStick();
                            // Returns at once because ResetStick has already zeroed the anchored
                            // position.
                            return;
                        }

                        glowRectTrans.anchoredPosition = glowPos;
                    }
                }
            }
        }

        private void OnDisable()
        {
            ResetStick();

            // touchPos was just zeroed, so this sends a zero vector and releases slot 0.
            TouchButtonManager.SetAnalogData(0, touchPos * NormalizeFactor);
        }

        public void OnPointerUp( PointerEventData eventData )
        {
            isTouch = false;
            touchPos = Vector2.zero;
        }

        public void OnPointerDown( PointerEventData eventData )
        {
            isTouch = true;
            
            RectTransformUtility.ScreenPointToLocalPointInRectangle( glowParentTra, eventData.position, CanvasManager.instance.uiCamera, out touchPos );
        }

        public void OnDrag( PointerEventData eventData )
        {
            isTouch = true;
            
            RectTransformUtility.ScreenPointToLocalPointInRectangle( glowParentTra, eventData.position, CanvasManager.instance.uiCamera, out touchPos );

            // A drag more than 500 units from the centre ends the touch. The test is strict, so
            // exactly 500 still counts.
            if ( touchPos.sqrMagnitude > CancelRadius * CancelRadius )
            {
                isTouch = false;
                touchPos = Vector2.zero;
            }
        }
        
        private void UpdateInputEvent()
	    {
		    if( m_StickInputEvent == null )
			    return;
		
		    Vector2 analog = m_StickInputEvent.Invoke();
        
		    if( analog.sqrMagnitude > 0.0f )
		    {

			    isTouch = true;			
			    // prevInputPos remembers the active input so that the next zero result is seen as
			    // a release.
			    prevInputPos = touchPos = analog * GlowRadius;			
		    }
		    else if( prevInputPos.sqrMagnitude > 0.0f )
		    {
                isTouch = false;                
                // A zero input clears the state once when the source releases, so a held finger
                // is kept while a source is subscribed.
                prevInputPos = touchPos = Vector2.zero;						
		    }
	    }    

        public void ResetStick()
        {            
            touchPos = prevInputPos = glowPos = Vector2.zero;
            isTouch = false;
            glowRectTrans.anchoredPosition = Vector2.zero;            
        }
    }

}
