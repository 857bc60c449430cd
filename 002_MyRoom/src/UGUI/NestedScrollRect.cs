using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UGUI
{
	/// <summary>
	/// ScrollRect placed inside another ScrollRect: a drag that starts across this view's only
	/// scroll axis is handed whole (begin, drag, end) to the nearest enclosing ScrollRect; a drag
	/// along it scrolls this view. The Exec methods return false while the drag is handed on.
	/// </summary>
	public class NestedScrollRect :
		ScrollRect_Fixed
	{
		#region FIELD PRIVATE
		private ScrollRect	parentScrollRect;
		private bool		routeToParent;
		#endregion

		#region PRIVATE METHOD
		private ScrollRect GetParentScrollRect()
		{
			if ( parentScrollRect == null  &&  transform.parent != null )
			{
				parentScrollRect = transform.parent.GetComponentInParent<ScrollRect>();
			}
			return parentScrollRect;
		}
		#endregion

		#region DRAG HANDLER IMPLEMETNATION
		public override void OnInitializePotentialDrag( PointerEventData eventData )
		{
			var parent = GetParentScrollRect();
			if ( parent != null ) parent.OnInitializePotentialDrag( eventData );

			base.OnInitializePotentialDrag( eventData );
		}

		protected override bool OnBeginDragExec( PointerEventData eventData )
		{
			if ( enablePointerId.HasValue && enablePointerId != eventData.pointerId ) return false;

			var parent = GetParentScrollRect();
			var dx = Mathf.Abs( eventData.delta.x );
			var dy = Mathf.Abs( eventData.delta.y );

			// A view scrolling both ways, or neither, keeps every drag.
			routeToParent = parent != null
				&& ( ( horizontal  &&  !vertical  &&  dy > dx ) || ( vertical  &&  !horizontal  &&  dx > dy ) );

			if ( routeToParent )
			{
				parent.OnBeginDrag( eventData );
				return false;
			}

			return base.OnBeginDragExec( eventData );
		}

		protected override bool OnDragExec( PointerEventData eventData )
		{
			if ( routeToParent )
			{
				GetParentScrollRect().OnDrag( eventData );
				return false;
			}

			return base.OnDragExec( eventData );
		}

		protected override bool OnEndDragExec( PointerEventData eventData )
		{
			if ( routeToParent )
			{
				routeToParent = false;
				GetParentScrollRect().OnEndDrag( eventData );
				return false;
			}

			return base.OnEndDragExec( eventData );
		}
		#endregion
	}
}
