using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UGUI
{
	/// <summary>
	/// A ScrollRect inside another: a drag that runs mostly along an axis this one does not scroll
	/// is handed to the nearest parent ScrollRect, so a vertical list inside a horizontal pager
	/// still lets a sideways swipe turn the page.
	/// </summary>
	public class NestedScrollRect : ScrollRect
	{
		private ScrollRect parentScroll;
		private bool routeToParent;

		protected override void Awake()
		{
			base.Awake();
			parentScroll = transform.parent ? transform.parent.GetComponentInParent<ScrollRect>() : null;
		}

		public override void OnInitializePotentialDrag(PointerEventData eventData)
		{
			if (parentScroll)
			{
				parentScroll.OnInitializePotentialDrag(eventData);
			}
			base.OnInitializePotentialDrag(eventData);
		}

		/// <summary>
		/// Decides who scrolls this drag; false when it went to the parent.
		/// </summary>
		protected bool OnBeginDragExec(PointerEventData eventData)
		{
			bool sideways = Mathf.Abs(eventData.delta.x) > Mathf.Abs(eventData.delta.y);
			routeToParent = parentScroll && (sideways ? !horizontal : !vertical);
			if (routeToParent)
			{
				parentScroll.OnBeginDrag(eventData);
				return false;
			}
			base.OnBeginDrag(eventData);
			return true;
		}

		/// <summary>
		/// Ends the drag where it began; false when it belonged to the parent.
		/// </summary>
		protected bool OnEndDragExec(PointerEventData eventData)
		{
			if (routeToParent)
			{
				routeToParent = false;
				parentScroll.OnEndDrag(eventData);
				return false;
			}
			base.OnEndDrag(eventData);
			return true;
		}

		public override void OnBeginDrag(PointerEventData eventData)
		{
			OnBeginDragExec(eventData);
		}

		public override void OnDrag(PointerEventData eventData)
		{
			if (routeToParent)
			{
				parentScroll.OnDrag(eventData);
			}
			else
			{
				base.OnDrag(eventData);
			}
		}

		public override void OnEndDrag(PointerEventData eventData)
		{
			OnEndDragExec(eventData);
		}
	}
}
