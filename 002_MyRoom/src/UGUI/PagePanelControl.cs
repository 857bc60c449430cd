/*
 * Shows one page at a time from a list of UI panels and switches between them, with plus and minus
 * buttons that step through the pages and wrap around. Each page can fade and slide with uTools
 * tweens. Awake works out each page's open and close positions, picks its longest tween, hides
 * every page and then opens the default page at once. PageChangeStart animates the old page
 * closing and the new one opening, and PageChangeImmediate jumps both straight to their end
 * states. onPageChangeStarted fires when a change begins, and endEventRequest makes onPageChanged
 * fire once, from whichever finish callback runs first.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UGUI {
	public class PagePanelControl : MonoBehaviour {

		[Serializable]
		public class Page {
			public GameObject	contentPanel;
			public uTools.TweenAlpha	alphaTween;
			public uTools.TweenPosition    positionTween;

			/// <summary>
			/// Both are set in Awake only when the page has a positionTween.
			/// </summary>
			public Vector3	openFrom		{ get; set; }
			public Vector3	closeTo			{ get; set; }
			/// <summary>
			/// Whichever of the two tweens has the greater duration; its onFinished drives the
			/// finish callbacks. It is null when the page has neither tween.
			/// </summary>
			public uTools.Tweener	longestTween	{ get; set; }

			private RectTransform	_contentRectTra;
			public	RectTransform	contentRectTra	{
				get {
					return _contentRectTra ?? (_contentRectTra = contentPanel.RectTransform());
				}
			}

			private	CanvasGroup	_contentCanvasGroup;
			public CanvasGroup	contentCanvasGroup {
				get {
					return _contentCanvasGroup ?? (_contentCanvasGroup = contentPanel.CanvasGroup());
				}
			}
		}

		public class Event : UnityEvent<int>{}

		[SerializeField]
		Button			_minusButton;
		Button			minusButton		{get {return _minusButton;}}
		[SerializeField]
		Button			_plusButton;
		Button			plusButton		{get {return _plusButton;}}
		[SerializeField]
		int			_defaultIndex;
		int			defaultIndex	{get {return _defaultIndex;}}
		[SerializeField]
		Page[]                  _pages;
		Page[]                  pages		{ get { return _pages; } }
		[SerializeField]
		bool			_alwaysOpen		= true;
		[SerializeField]
		bool			_closeFlipX;
		[SerializeField]
		bool			_closeFlipY;
		[SerializeField]
		bool			_forceOpen;
		int			currentIndex	{ get; set; }
		/// <summary>
		/// An index of -1, which is only allowed when alwaysOpen is off, means that no page is
		/// open, so this returns null.
		/// </summary>
		Page			currentPage		{ get { return  pages.Length > 0 && currentIndex >= 0 ? pages[currentIndex] : null; } }
		bool			alwaysOpen		{get {return _alwaysOpen;}}
		bool			closeFlipX      { get { return _closeFlipX; } }
		bool			closeFlipY      { get { return _closeFlipY;} }
		bool			forceOpen	{get {return _forceOpen;}}
		/// <summary>
		/// Only the current page's tweens are checked, and only while its panel is active.
		/// </summary>
		public bool		animationing	{
			get {
				var page = currentPage;
				if(page == null || !page.contentPanel) return false;
				if (!page.contentPanel.activeInHierarchy) return false;
				if (page.alphaTween && page.alphaTween.enabled) return true;
				if (page.positionTween && page.positionTween.enabled) return true;
				return false;
			}
		}

		Event			_onPageChangeStarted	= new Event();
		public virtual Event      onPageChangeStarted { get { return _onPageChangeStarted; } }
		Event			_onPageChanged			= new Event();
		public virtual Event	  onPageChanged		{get {return _onPageChanged;}}


		bool             endEventRequest          { get; set; }

		protected virtual void Awake () {
			for(var i=0;i<pages.Length;i++) {
				var t = pages[i];
				if(t.positionTween) {
					t.openFrom = t.positionTween.from;
					var closeToPosition = t.positionTween.from;
					// For example, a from of (300, 0, 0) with closeFlipX set gives a closeTo of
					// (-300, 0, 0).
					closeToPosition.x *= closeFlipX ? -1f : 1f;
					closeToPosition.y *= closeFlipY ? -1f : 1f;
					t.closeTo = closeToPosition;
					t.longestTween = t.positionTween;
					if(t.alphaTween && t.longestTween.duration < t.alphaTween.duration)
						t.longestTween = t.alphaTween;
				}
				else
					t.longestTween = t.alphaTween;
				t.contentCanvasGroup.blocksRaycasts = false;
				t.contentPanel.SetActive(false);
			}
			// Clamping to pages.Length - 1 keeps the index on an existing page. With alwaysOpen
			// off, a default below -1 becomes -1, so the panel starts with every page closed.
			currentIndex = Mathf.Clamp(defaultIndex, alwaysOpen ? 0 : -1, pages.Length - 1);
			if(plusButton)
				plusButton.onClick.AddListener(OnClickPlus);
			if(minusButton)
				minusButton.onClick.AddListener(OnCliskMinus);
			// Awake has already hidden every page, so the immediate change opens the default page.
			PageChangeImmediate(currentIndex);
		}

		void OnCliskMinus() {
			var nextIndex = currentIndex - 1;
			// With alwaysOpen off, index 0 steps down to -1 (every page closed), and only -1 wraps
			// to the last page. With alwaysOpen on, 0 wraps straight to the last page.
			if(nextIndex < (alwaysOpen ? 0 : -1))
				nextIndex = pages.Length - 1;
			PageChangeStart(nextIndex);
		}

		void OnClickPlus() {
			var nextIndex = currentIndex + 1;
			// Past the last page this goes to 0, or to -1 (every page closed) when alwaysOpen is
			// off.
			if(nextIndex >= pages.Length)
				nextIndex = alwaysOpen ? 0 : -1;
			PageChangeStart(nextIndex);
		}

		protected virtual void	OnOpenStart(Page page) {
			if (page == null) return;
			page.contentPanel.SetActive(true);
			if (page.longestTween) {
				// Opening and closing share the same tween, so a finish handler left from the last
				// close would otherwise also run.
				page.longestTween.onFinished.RemoveAllListeners();
				page.longestTween.onFinished.AddListener(() => OnOpenFinish(page));
			}
			else
				OnOpenFinish(page);
			if (page.positionTween) {
				// A close sets from to closeTo, so it has to be put back before playing forward.
				page.positionTween.from = page.openFrom;
				page.positionTween.PlayForward();
			}
			if (page.alphaTween)
				page.alphaTween.PlayForward();
		}

		protected virtual void	OnOpenFinish(Page page) {
			page.contentCanvasGroup.blocksRaycasts = true;
			// Only the first finish after a change request raises onPageChanged. Clearing the flag
			// stops the second page's finish from raising it again.
			if(endEventRequest) {
				onPageChanged.Invoke(currentIndex);
				endEventRequest = false;
			}
		}

		protected virtual void	OnCloseStart(Page page) {
			if (page == null) return;
			page.contentCanvasGroup.blocksRaycasts = false;
			if (page.longestTween) {
				page.longestTween.onFinished.RemoveAllListeners();
				page.longestTween.onFinished.AddListener(() => OnCloseFinish(page));
			}
			else
				OnCloseFinish(page);
			if (page.positionTween) {
				// The reverse run uses closeTo instead of openFrom as its from value.
				page.positionTween.from = page.closeTo;
				page.positionTween.PlayReverse();
			}
			if (page.alphaTween)
				page.alphaTween.PlayReverse();
		}

		protected virtual void	OnCloseFinish(Page page) {
			page.contentPanel.SetActive(false);
			if (endEventRequest) {
				onPageChanged.Invoke(currentIndex);
				endEventRequest = false;
			}
		}

		public void	PageChangeStart(int pageIndex) {
			// A change requested while the current page is still tweening is dropped, unless
			// forceOpen is set.
			if (!forceOpen && animationing) return;
			var before = currentPage;
			// Out-of-range requests are clamped. With 3 pages, a request for 5 becomes 2.
			currentIndex = Mathf.Clamp(pageIndex, alwaysOpen ? 0 : -1, pages.Length - 1);
			onPageChangeStarted.Invoke(currentIndex);
			endEventRequest = true;
			var after = currentPage;
			if (before != null && before != after) OnCloseStart(before);
			// Asking for the page that is already open starts no tweens.
			if(before != after)OnOpenStart(after);
		}
		public void PageChangeImmediate(int pageIndex) {
			var before = currentPage;
			currentIndex = Mathf.Clamp(pageIndex, alwaysOpen ? 0 : -1, pages.Length - 1);
			onPageChangeStarted.Invoke(currentIndex);
			endEventRequest = true;
			// Unlike PageChangeStart, this closes and reopens the page even when before and after
			// are the same page.
			if (before != null) OnCloseImmediate(before);
			OnOpenImmediate(currentPage);
		}

		protected virtual void	OnOpenImmediate(Page page) {
			if (page == null) return;
			page.contentPanel.SetActive(true);
			if (page.positionTween) {
				page.positionTween.from = page.openFrom;
				// Sampling at 1 puts the tween in its end state at once. Disabling it afterwards
				// keeps animationing false.
				page.positionTween.Sample(1, true);
				page.positionTween.enabled = false;
			}
			if (page.alphaTween) {
				page.alphaTween.Sample(1, true);
				page.alphaTween.enabled = false;
			}
			if (page.longestTween)
				page.longestTween.onFinished.RemoveAllListeners();
			OnOpenFinish(page);
		}
		protected virtual void	OnCloseImmediate(Page page) {
			if (page == null) return;
			page.contentCanvasGroup.blocksRaycasts = false;
			if (page.positionTween) {
				page.positionTween.Sample(0, true);
				page.positionTween.enabled = false;
				// from is only switched to closeTo after sampling at 0, so the sample still uses
				// the old from value.
				page.positionTween.from = page.closeTo;
			}
			if (page.alphaTween) {
				page.alphaTween.Sample(0.0f, true);
				page.alphaTween.enabled = false;
			}
			if (page.longestTween)
				page.longestTween.onFinished.RemoveAllListeners();
			OnCloseFinish(page);
		}
	}
}
