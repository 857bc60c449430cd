/*
 * Restricts a ScrollRect to one pointer per drag: the first pointer to begin a drag is remembered
 * until its drag ends, and events from any other pointer are dropped. Each handler forwards to a
 * protected Exec method that returns whether the event was accepted, so subclasses can act only on
 * accepted events.
 */
using System;

namespace UnityEngine.UI
{
	public class ScrollRect_Fixed :
		ScrollRect
	{
		#region PROTECTED PROPERTY
		protected virtual	Int32?		enablePointerId { get; set; }
		#endregion

		#region OVERRIDE METHOD
		protected override void SetNormalizedPosition( float value, int axis )
		{
			base.SetNormalizedPosition( value, axis );

			content.anchoredPosition = content.localPosition;
		}
		#endregion

		#region DRAG HANDLER IMPLEMETNATION
		public override void OnBeginDrag( UnityEngine.EventSystems.PointerEventData eventData )
		{
			OnBeginDragExec( eventData );
		}

		protected virtual bool OnBeginDragExec( UnityEngine.EventSystems.PointerEventData eventData )
		{
			// A second pointer starting a drag while one is already held is refused.
			if ( enablePointerId.HasValue && enablePointerId != eventData.pointerId ) return false;

			enablePointerId = eventData.pointerId;

			base.OnBeginDrag( eventData );

			return true;
		}

		public override void OnDrag( UnityEngine.EventSystems.PointerEventData eventData )
		{
			OnDragExec( eventData );
		}

		protected virtual bool OnDragExec( UnityEngine.EventSystems.PointerEventData eventData )
		{
			if ( enablePointerId != eventData.pointerId ) return false;
			if ( enablePointerId.HasValue == false ) return false;

			base.OnDrag( eventData );

			return true;
		}

		public override void OnEndDrag( UnityEngine.EventSystems.PointerEventData eventData )
		{
			OnEndDragExec( eventData );
		}

		protected virtual bool OnEndDragExec( UnityEngine.EventSystems.PointerEventData eventData )
		{
			if ( enablePointerId.HasValue )
			{
				if ( enablePointerId      != eventData.pointerId ) return false;
			}
			else
			{
				if ( enablePointerId.HasValue == false ) return false;
			}

			base.OnEndDrag( eventData );

			// The id is released only after the base handler runs, so the next pointer can begin a
			// drag.
			enablePointerId = null;

			return true;
		}
		#endregion
	}
}
