/*
 * Shows and hides a content panel by playing every Tweener that GetDrawerTweens returns (by
 * default those on the panel) forward to open or in reverse to close, toggled by an optional
 * button. Awake snaps the drawer to its default state without animating and hooks the button
 * click. The start methods set isOpen at once, turn off raycasts on the panel's CanvasGroup and
 * attach the matching finish method to the longest tween. The finish methods turn raycasts back on
 * and, on close, deactivate the panel. Tweens and panel components are looked up lazily on first
 * use and then cached.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UGUI {
	public class DrawerControl : MonoBehaviour {
		[SerializeField]
		private GameObject _contentPanel = null;
		[SerializeField]
		private Button _button = null;

		protected GameObject contentPanel {
			get {
				return this._contentPanel;
			}
		}

		protected Button button {
			get {
				return this._button;
			}
		}

		private uTools.Tweener[] _drawerTweens;
		protected uTools.Tweener[] drawerTweens {
			get {
				// GetDrawerTweens runs on first access and its array is reused afterwards, so
				// Tweeners added to the panel later are not picked up.
				return this._drawerTweens ?? (this._drawerTweens = this.GetDrawerTweens());
			}
		}

		private RectTransform _contentRectTra;
		protected RectTransform contentRectTra {
			get {
				return this._contentRectTra ?? (this._contentRectTra = this.contentPanel.RectTransform());
			}
		}

		private CanvasGroup _contentCanvasGroup;
		protected CanvasGroup contentCanvasGroup {
			get {
				return this._contentCanvasGroup ?? (this._contentCanvasGroup = this.contentPanel.CanvasGroup());
			}
		}

		[SerializeField]
		private bool _defaultOpen = false;
		private bool defaultOpen {
			get {
				return this._defaultOpen;
			}
		}

		[SerializeField]
		private bool _forceDrawer = false;
		private bool forceDrawer {
			get {
				return this._forceDrawer;
			}
		}


		public bool isOpen {
			get;
			protected set;
		}


		public bool animationing {
			get {
				
				// An enabled Tweener on an active panel counts as still animating.
				if (drawerTweens.Length > 0 && this.contentPanel.activeInHierarchy)
					return Array.Exists(drawerTweens, tw => tw.enabled);
				
				return false;
			}
		}


		private UnityEvent _onOpenStarted = new UnityEvent();
		public virtual UnityEvent onOpenStarted {
			get {
				return this._onOpenStarted;
			}
		}

		private UnityEvent _onOpenFinished = new UnityEvent();
		public virtual UnityEvent onOpenFinished {
			get {
				return this._onOpenFinished;
			}
		}

		private UnityEvent _onCloseStarted = new UnityEvent();
		public virtual UnityEvent onCloseStarted {
			get {
				return this._onCloseStarted;
			}
		}

		private UnityEvent _onCloseFinished = new UnityEvent();
		public virtual UnityEvent onCloseFinished {
			get {
				return this._onCloseFinished;
			}
		}



		protected virtual void Awake() {
			
			// The initial state is applied without animation, but it still fires the start and
			// finish events.
			if ( defaultOpen ) {
				OpenImmediate();
			} else {
				CloseImmediate();
			}

			// The button is optional, so with no button assigned the drawer is driven only through
			// OpenStart and CloseStart.
			if ( button )
				button.onClick.AddListener(OnClickButton);
		}


		protected virtual void OnClickButton() {
			
			// With forceDrawer set, a click reverses a drawer that is still moving. Otherwise
			// clicks are ignored until every tween has stopped.
			if ( forceDrawer ) {
				if ( !isOpen ) {
					OnOpenStart();
				} else {
					OnCloseStart();
				}
			} else {
				if ( animationing )
					return;

				if ( !isOpen ) {
					OnOpenStart();
				} else {
					OnCloseStart();
				}
			}
		}


		protected virtual void OnOpenStart() {
			
			// isOpen flips before the animation runs, so a forced click during opening will close
			// the drawer.
			this.isOpen = true;

			// Raycasts stay off while the panel moves. The panel is activated before the tweens
			// play so that they run on a visible object.
			contentCanvasGroup.blocksRaycasts = false;
			contentPanel.SetActive(true);

			this.onOpenStarted.Invoke();
			
			if ( drawerTweens.Length > 0 ) {
				// Only the longest tween reports completion, and on a tie the first one wins. For
				// example, with durations 0.3, 0.5 and 0.5 the second tween is chosen.
				uTools.Tweener drawLonger = this.drawerTweens[0];
				
				for ( int i = 0; i < drawerTweens.Length; i++ ) {
					uTools.Tweener drawTw = this.drawerTweens[i];
					
					if ( drawLonger.duration < drawTw.duration )
						drawLonger = drawTw;

					drawTw.PlayForward();
				}

				// Clearing the listeners first stops an earlier close callback on this tween from
				// firing as well, but it also removes any other listeners on it.
				drawLonger.onFinished.RemoveAllListeners();
				drawLonger.onFinished.AddListener(OnOpenFinish);
			} else {
				// With no tweens the drawer finishes opening in the same call.
				OnOpenFinish();
			}
		}

		protected virtual void OnOpenFinish() {
			
			contentCanvasGroup.blocksRaycasts = true;
			this.isOpen = true;
			
			this.onOpenFinished.Invoke();
		}


		protected virtual void OnCloseStart() {

			this.isOpen = false;

			contentCanvasGroup.blocksRaycasts = false;

			this.onCloseStarted.Invoke();
			
			// Mirrors OnOpenStart, playing each tween in reverse toward its start state.
			if ( drawerTweens.Length <= 0 ) {
				OnCloseFinish();
			} else {
				uTools.Tweener drawLonger = this.drawerTweens[0];
				
				for ( int i = 0; i < drawerTweens.Length; i++ ) {
					uTools.Tweener drawTw = this.drawerTweens[i];
					
					if ( drawLonger.duration < drawTw.duration )
						drawLonger = drawTw;

					drawTw.PlayReverse();
				}

				drawLonger.onFinished.RemoveAllListeners();
				drawLonger.onFinished.AddListener(OnCloseFinish);
			}
		}

		protected virtual void OnCloseFinish() {

			contentCanvasGroup.blocksRaycasts = true;
			// The panel is hidden only after the reverse tween ends, so the closing animation
			// stays visible.
			contentPanel.SetActive(false);
			this.isOpen = false;
			
			this.onCloseFinished.Invoke();
		}



		public void OpenStart() {
			OnOpenStart();
		}

		public void CloseStart() {
			OnCloseStart();
		}


		public virtual void OpenImmediate() {
			contentPanel.SetActive(true);
			this.onOpenStarted.Invoke();
			
			for ( int i = 0; i < drawerTweens.Length; i++ ) {
				
				// Each tween is sampled at its end state and then stopped. Its pending finish
				// callback is dropped so that an earlier animation cannot later call
				// OnCloseFinish.
				drawerTweens[i].Sample(1f, true);
				drawerTweens[i].enabled = false;
				
				drawerTweens[i].onFinished.RemoveAllListeners();
			}
			
			OnOpenFinish();
		}

		public virtual void CloseImmediate() {
			
			this.onCloseStarted.Invoke();
			
			for ( int i = 0; i < drawerTweens.Length; i++ ) {
				
				drawerTweens[i].onFinished.RemoveAllListeners();
				
				// Sampling at 0 restores each tween's start state, which is the closed look.
				drawerTweens[i].Sample(0f, true);
				drawerTweens[i].enabled = false;
			}
			
			OnCloseFinish();
		}


		/// <summary>
		/// Subclasses can override this to choose other tweens. The result is cached by
		/// drawerTweens.
		/// </summary>
		protected virtual uTools.Tweener[] GetDrawerTweens() {
			return this.contentPanel.GetComponents<uTools.Tweener>();
		}
	}
}
