using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace PaidShop
{
	/// <summary>
	/// Lets the detail panel be swiped sideways: a swipe past the threshold acts as the previous
	/// (to the right) or next (to the left) button, a shorter one slides the panel back.
	/// </summary>
	public class PaidShopDetailWindowSwipe : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		[SerializeField] private RectTransform _content;
		[SerializeField] private Button _prevButton;
		[SerializeField] private Button _nextButton;
		[SerializeField] private float _threshold = 100f;
		[SerializeField] private float _duration = 0.25f;

		private RectTransform content { get { return _content; } }
		private Coroutine moveTask { get; set; }

		public Button.ButtonClickedEvent onClickPrev { get { return _prevButton.onClick; } }
		public Button.ButtonClickedEvent onClickNext { get { return _nextButton.onClick; } }

		public void OnBeginDrag(PointerEventData eventData)
		{
			StopMove();
		}

		public void OnDrag(PointerEventData eventData)
		{
			var pos = content.anchoredPosition;
			pos.x += eventData.delta.x;
			content.anchoredPosition = pos;
		}

		public void OnEndDrag(PointerEventData eventData)
		{
			float x = content.anchoredPosition.x;
			if (x > _threshold)
			{
				onClickPrev.Invoke();
			}
			else if (x < -_threshold)
			{
				onClickNext.Invoke();
			}
			else
			{
				PageResetAnimation();
			}
		}

		/// <summary>
		/// The new page comes in from the side opposite the swipe (from the right when the panel
		/// was not dragged) and slides to its place.
		/// </summary>
		public void PageChangeAnimation()
		{
			StopMove();
			float x = content.anchoredPosition.x;
			float width = content.rect.width;
			SetX(x > 0f ? -width : width);
			moveTask = StartCoroutine(MoveTask());
		}

		/// <summary>
		/// Slides the panel back from where the swipe left it.
		/// </summary>
		public void PageResetAnimation()
		{
			StopMove();
			moveTask = StartCoroutine(MoveTask());
		}

		public void ResetPosition()
		{
			StopMove();
			SetX(0f);
		}

		private void StopMove()
		{
			if (moveTask != null)
			{
				StopCoroutine(moveTask);
				moveTask = null;
			}
		}

		private void SetX(float x)
		{
			var pos = content.anchoredPosition;
			pos.x = x;
			content.anchoredPosition = pos;
		}

		private IEnumerator MoveTask()
		{
			float from = content.anchoredPosition.x;
			for (float time = 0f; time < _duration; time += Time.deltaTime)
			{
				SetX(Mathf.Lerp(from, 0f, time / _duration));
				yield return null;
			}
			SetX(0f);
			moveTask = null;
		}
	}
}
