/*
 * Extends a nested scroll rect so that its content comes to rest on whole pages, each one viewport
 * width or height in size. A drag is tracked from OnBeginDrag to OnEndDrag. On release,
 * UpdateIndex moves the page index by at most one, and GetSnapPosition turns the indexes into an
 * anchored position. Update then eases the content toward that target each frame until it lands.
 * ScrollTo and ScrollToImmediate set pages from code, either animated or at once, and index
 * changes raise onPageChangedH or onPageChangedV with the old and new index.
 */
using System;

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UGUI
{
	public class SnapScrollRect :
		NestedScrollRect
	{
		#region UNITY EVENT
		public class PageChangeEvenet : UnityEvent< Int32, Int32 >
		{
		}
		#endregion

		#region FIELD
		/// <summary>
		/// Lerp factor per second used in Update: at 10 with a 0.016 s frame, the content covers
		/// about 16% of the remaining distance each frame.
		/// </summary>
		public		Single	smoothness		= 10f;
		/// <summary>
		/// Fraction of a page the content must pass beyond the current index before a release moves
		/// to the neighbouring page.
		/// </summary>
		public		Single	scrollWeight	= 0.1f;
		#endregion

		#region FIELD SERIALIZE
		[SerializeField]	Int32		_hIndex;
		[SerializeField]	Int32		_vIndex;

		[SerializeField]	Int32		_hPageNum	= 3;
		[SerializeField]	Int32		_vPageNum;
		#endregion

		#region PROPERTY
		public	Int32	hIndex
		{
			get { return _hIndex; }
			// Raises onPageChangedH only when the value differs, so assigning the same page fires
			// no event.
			private set
			{
				var old = _hIndex;
				_hIndex = value;

				if ( old != _hIndex )
				{
					onPageChangedH.Invoke( old, _hIndex );
				}
			}
		}

		public	Int32	vIndex
		{
			get { return _vIndex; }
			private set
			{
				var old = _vIndex;
				_vIndex = value;

				if ( old != _vIndex )
				{
					onPageChangedV.Invoke( old, _vIndex );
				}
			}
		}

		public	Boolean	dragging { get; private set; }

		/// <summary>
		/// True while a drag is in progress or a snap target is still pending; Update clears the
		/// target one frame after the content reaches it.
		/// </summary>
		public	Boolean	animationing { get { return targetPosition.HasValue || dragging; } }

		public	Int32	hPageNum
		{
			get { return _hPageNum; }
			set { _hPageNum = value; }
		}

		public	Int32	vPageNum
		{
			get { return _vPageNum; }
			set { _vPageNum = value; }
		}

		public	Boolean	isBlockSnapLeft		{ get; set; }
		public	Boolean	isBlockSnapRight	{ get; set; }

		/// <summary>
		/// One page spans the viewport size, so page n sits at an anchored x of n times minus the
		/// width.
		/// </summary>
		private	Single	hPerPage			{ get { return viewRect.rect.width; } }
		private	Single	vPerPage			{ get { return viewRect.rect.height; } }

		public	virtual	PageChangeEvenet	onPageChangedH { get { return _onPageChangedH; } }
		public	virtual	PageChangeEvenet	onPageChangedV { get { return _onPageChangedV; } }
		#endregion

		#region FIELD PRIVATE
		private PageChangeEvenet	_onPageChangedH = new PageChangeEvenet();
		private PageChangeEvenet	_onPageChangedV = new PageChangeEvenet();
		private Vector2?			targetPosition;
		private Vector2				beginDragPosition;
		#endregion

		#region METHOD
		/// <summary>
		/// ページへ移動
		/// </summary>
		/// <param name="x">The x coordinate.</param>
		/// <param name="y">The y coordinate.</param>
		public void ScrollTo( Int32 x, Int32 y, Boolean force = false )
		{
			// Unless forced, a call during a drag is ignored; forcing ends the drag, so the later
			// OnEndDrag will not snap again.
			if ( force == false )
			{
				if ( dragging ) return;
			}

			dragging = false;

			StopMovement();

			// The indexes are not clamped to the page counts here.
			hIndex = x;
			vIndex = y;

			// Only the target is set here; Update moves the content toward it over the following
			// frames.
			targetPosition = GetSnapPosition();
		}

		/// <summary>
		/// ページへ開始位置を移動
		/// </summary>
		/// <param name="x">The x coordinate.</param>
		/// <param name="y">The y coordinate.</param>
		public void ScrollToImmediate( Int32 x, Int32 y )
		{
			hIndex = x;
			vIndex = y;

			StopMovement();

			// Clearing the target keeps Update from pulling the content anywhere else after the
			// jump.
			targetPosition = null;

			content.anchoredPosition = GetSnapPosition();
		}
		#endregion

		#region DRAG HANDLER IMPLEMETNATION
		public override void OnBeginDrag( PointerEventData eventData )
		{
			// When the base rejects the pointer, nothing is recorded and the drag is not counted.
			if ( OnBeginDragExec( eventData ) == false ) return;

			beginDragPosition = eventData.position;
			dragging = true;
			targetPosition = null;
		}

		public override void OnDrag( PointerEventData eventData )
		{
			var after = eventData.position;

			// Blocking rewrites the whole event position, y included, back to where the drag
			// began, so the base sees no movement in that direction.
			if ( isBlockSnapRight  &&  after.x > beginDragPosition.x )
			{
				eventData.position = beginDragPosition;
			}

			if ( isBlockSnapLeft  &&  after.x < beginDragPosition.x )
			{
				eventData.position = beginDragPosition;
			}

			base.OnDrag( eventData );
		}

		public override void OnEndDrag( PointerEventData eventData )
		{
			if ( OnEndDragExec( eventData ) == false ) return;

			// A forced ScrollTo during the drag has already cleared dragging and set its own
			// target, which this return keeps.
			if ( dragging == false ) return;

			UpdateIndex();

			targetPosition = GetSnapPosition();

			dragging = false;

			// Stopping the inertia leaves Update as the only thing moving the content.
			StopMovement();
		}
		#endregion

		#region MONO UPDATE
		private void Update()
		{
			if ( dragging == false )
			{
				if ( targetPosition.HasValue )
				{
					if ( content.anchoredPosition == targetPosition.Value )
					{
						targetPosition = null;
						StopMovement();
					}
					else
					{
						var toTarget = content.anchoredPosition - targetPosition.Value;

						// Within 10 units (a squared distance under 100), the content jumps onto
						// the target, because the lerp alone only ever approaches it.
						if ( toTarget.sqrMagnitude < 100f )
						{
							content.anchoredPosition = targetPosition.Value;
						}
						else
						{
							SetContentAnchoredPosition( Vector2.Lerp( content.anchoredPosition, targetPosition.Value, smoothness * Time.deltaTime ) );
						}
					}
				}
			}
		}
		#endregion

		#region PRIVATE METHOD
		private void UpdateIndex()
		{
			// Example: with a viewport width of 300 and content x at -360, x = 1.2. With hIndex 1,
			// the difference of 0.2 reaches a scrollWeight of 0.1, so hIndex becomes 2, capped at
			// hPageNum - 1 (it stays 1 if hPageNum is 2).
			if ( horizontal  &&  hPageNum > 0 )
			{
				Single x = ( content.anchoredPosition.x / -hPerPage );

				var a = ( x - hIndex );

				if ( a >= scrollWeight )
				{
					hIndex = Mathf.Min( hIndex + 1, hPageNum - 1 );
				}
				else
				if ( a <= -scrollWeight )
				{
					hIndex = Mathf.Max( hIndex - 1, 0 );
				}
			}

			if ( vertical  &&  vPageNum > 0 )
			{
				// Vertical works the same way, using the content's y against the viewport height.
				Single y = ( content.anchoredPosition.y / -vPerPage );

				var b = ( y - vIndex );

				if ( b <= -scrollWeight )
				{
					vIndex = Mathf.Max( vIndex - 1, 0 );
				}
				else
				if ( b >= scrollWeight )
				{
					vIndex = Mathf.Min( vIndex + 1, vPageNum - 1 );
				}
			}
		}

		/// <summary>
		/// An axis that is disabled or has no page count keeps the content's current coordinate, so
		/// snapping never moves it.
		/// </summary>
		private Vector2 GetSnapPosition()
		{
			Single x, y;

			if ( horizontal )
			{
				if ( hPageNum > 0 )
				{
					x = hIndex * -hPerPage;
				}
				else
				{
					x = content.anchoredPosition.x;
				}
			}
			else
			{
				x = content.anchoredPosition.x;
			}

			if ( vertical )
			{
				if ( vPageNum > 0 )
				{
					y = vIndex * -vPerPage;
				}
				else
				{
					y = content.anchoredPosition.y;
				}
			}
			else
			{
				y = content.anchoredPosition.y;
			}

			return new Vector2( x, y );
		}
		#endregion
	}
}
