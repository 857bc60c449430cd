/*
 * Snaps a scroll view's content to one of a list of child rects and reports which one is the
 * current page. While dragging, Update derives the page index from the scroll position; otherwise
 * it eases the content toward a target set by ScrollTo. A potential drag clears that target so
 * easing stops once the user touches the view.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;


namespace UGUI
{
	public class IndexScrollRect : NestedScrollRect
	{
		public class IndexChangeEvenet : UnityEvent<int> { }

		public enum Axis
		{
			Horizontal,
			Vertical,
		}

		private Axis axis
		{
			get { return _axis; }
		}

		public List<RectTransform> children
		{
			get { return _children; }
			set { _children = value; }
		}

		/// <summary>
		/// Position the content is easing toward; null means no snap is running.
		/// </summary>
		private Vector2? targetPosition { get; set; }

		public bool dragging { get; private set; }

		public virtual IndexChangeEvenet onIndexChanged
		{
			get { return _onIndexChanged; }
		}

		public float smoothness = 10f;
		public float scrollWeight = 0.1f;

		private IndexChangeEvenet _onIndexChanged = new IndexChangeEvenet();

		public int pageIndex
		{
			get { return _pageIndex; }
			// Fires onIndexChanged only when the index actually changes.
			private set
			{
				if (value != _pageIndex)
				{
					_pageIndex = value;
					onIndexChanged.Invoke(value);
				}
			}
		}

		public void ScrollTo(int index)
		{
			// Ignored mid-drag, because Update would overwrite the index from the pointer's scroll
			// position.
			if (!dragging)
			{
				StopMovement();

				pageIndex = index;
				targetPosition = GetSnapPosition();
			}
		}

		protected override void Awake()
		{
			base.Awake();
		}

		public override void OnInitializePotentialDrag(PointerEventData eventData)
		{
			base.OnInitializePotentialDrag(eventData);
			targetPosition = null;
		}

		public override void OnBeginDrag(PointerEventData eventData)
		{
			if (!OnBeginDragExec(eventData))
				return;

			dragging = true;
		}

		public override void OnEndDrag(PointerEventData eventData)
		{
			if (!OnEndDragExec(eventData))
				return;

			dragging = false;
		}

		private void Update()
		{
			var ntp = targetPosition;

			if (!dragging)
			{
				if (!ntp.HasValue)
				{
					return;
				}

				if (content.anchoredPosition != ntp.Value)
				{
					// At smoothness 10 and 60 fps the weight is about 0.17, so each frame closes
					// roughly a sixth of the remaining gap.
					float weight = smoothness * Time.deltaTime;
					SetContentAnchoredPosition(Vector2.Lerp(content.anchoredPosition, ntp.Value, weight));
				}

				// Lerp never quite arrives, so once within one unit the content is placed exactly
				// and the snap ends.
				if (content.anchoredPosition == ntp.Value || (content.anchoredPosition - ntp.Value).sqrMagnitude < 1)
				{
					StopMovement();
					SetContentAnchoredPosition(ntp.Value);
					targetPosition = null;
				}
			}
			else
			{
				UpdateIndex();
			}
		}

		private void UpdateIndex()
		{
			var viewportRect = viewport.rect;

			Vector2 currentPosition;
			{
				var viewportSize = new Vector2(content.sizeDelta.x - viewportRect.width, content.sizeDelta.y - viewportRect.height);
				// Distance scrolled from the start: content 1000 wide, viewport 200, normalized x
				// 0.25 gives 800 × 0.75 = 600.
				currentPosition = new Vector2(viewportSize.x * (1f - normalizedPosition.x), viewportSize.y * (1f - normalizedPosition.y));
			}

			Vector2 normalized = Vector2.zero;
			// Offsets each child by a fraction of the viewport, so the next page is picked before
			// it fully arrives.
			var weight = new Vector2(viewportRect.width * scrollWeight, viewportRect.height * scrollWeight);

			int i = int.MaxValue;
			int current = 0;
			while (current < children.Count)
			{
				normalized = children[current].anchoredPosition + weight;
				if (axis == Axis.Horizontal)
				{
					if (-normalized.x >= currentPosition.x)
					{
						// The page is the child before the first one past the scroll point; -1
						// clamps to 0, and no match leaves int.MaxValue, which clamps to the last
						// child.
						i = current - 1;
						break;
					}
				}
				else if (axis == Axis.Vertical)
				{
					if (-normalized.y >= currentPosition.y)
					{
						i = current - 1;
						break;
					}
				}

				current++;
			}

			pageIndex = Mathf.Clamp(i, 0, children.Count - 1);
		}

		private Vector2 GetSnapPosition()
		{
			var viewportRect = viewport.rect;

			Vector2 pos = Vector2.zero;

			// An index past the list leaves the target at zero.
			if (pageIndex < children.Count)
				pos = children[pageIndex].anchoredPosition;

			// Only the scroll axis moves, negated because content moves opposite to the child's
			// offset.
			return new Vector2
			{
				x = axis == Axis.Vertical ? content.anchoredPosition.x : -pos.x,
				y = axis == Axis.Vertical ? -pos.y : content.anchoredPosition.y,
			};
		}

		[SerializeField] private Axis _axis;
		[SerializeField] private List<RectTransform> _children;
		private int _pageIndex;
	}
}
