/*
 * A selectable that sends both the start of a drag and each later drag step through the single
 * onDrag event. It raises onClick on a submit, or when the pointer is released without a drag
 * having started. This lets a drag gesture on the button work without also counting as a click.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UGUI
{
    public class ChatLogExtensionButton :
    Selectable ,
    IDragHandler ,
    ISubmitHandler ,
    IBeginDragHandler
    {
        public virtual ReceiveEvent  onDrag
        {
            get { return _onDrag; }
        }
        private ReceiveEvent _onDrag = new ReceiveEvent();
        public virtual Button.ButtonClickedEvent  onClick
        {
            get { return _onClick; }
        }
        private Button.ButtonClickedEvent _onClick = new Button.ButtonClickedEvent();

        public void OnBeginDrag(PointerEventData pointerEventData){
            // Begin-drag and ongoing drag share one event, so listeners can only tell them apart
            // from the event data.
            onDrag.Invoke (pointerEventData);
        }

        public void OnDrag(PointerEventData pointerEventData){
            onDrag.Invoke (pointerEventData);
        }

        public void OnSubmit(BaseEventData eventData){
            onClick.Invoke ();
        }

        public class ReceiveEvent : UnityEvent<PointerEventData>{
        }

        /// <summary>
        /// Invokes onClick when the pointer is released without dragging.
        /// </summary>
        /// <param name="eventData">Event data.</param>
        public override void OnPointerUp (PointerEventData eventData)
        {
            base.OnPointerUp (eventData);

            // The event system sets dragging once a drag has begun, so a release that ends a drag
            // does not raise onClick.
            if (!eventData.dragging)
                onClick.Invoke ();
        }
    }
}
