/*
 * A drawer that shows and hides a content panel by switching the panel's parent object on around
 * the base open flow and off after the base close flow. The button image is mirrored horizontally
 * once opening finishes and restored once closing finishes. In classic mode, set through
 * SetSetting, the toggle button is hidden, the drawer is forced open and disabling never closes
 * it.
 */
using UnityEngine;
using uTools;
using UnityEngine.UI;

#pragma warning disable 1591
namespace UGUI {
	public class MenuIconDrawerControl : DrawerControl {

		[SerializeField]
		private Image _buttonImage;

		private Image buttonImage {
			get {
				return _buttonImage;
			}
		}

		private bool isClassicType { get; set; }

		public bool isCloseable {
			get {
				return !isClassicType && isOpen;
			}
		}

		/// <summary>
		/// A non-classic drawer that is open or still animating is snapped shut, so it does not
		/// stay open or half-tweened while disabled.
		/// </summary>
		private void OnDisable() {
			if( !isClassicType ) {
				if( animationing || isOpen ) {
					CloseImmediate();
				}
			}
		}

		protected override void OnCloseStart() {
			UnityEngine.UI.LayoutRebuilder.MarkLayoutForRebuild( this.RectTransform() );
			base.OnCloseStart();
		}

		protected override void OnCloseFinish() {
			base.OnCloseFinish();
			buttonImage.transform.SetLocalScaleX( 1f );
			contentPanel.transform.parent.gameObject.SetActive( false );
		}

		protected override void OnOpenStart() {
			// The parent is activated before the base start so the panel is visible while it
			// opens.
			contentPanel.transform.parent.gameObject.SetActive( true );
			base.OnOpenStart();
		}

		protected override void OnOpenFinish() {
			base.OnOpenFinish();
			buttonImage.transform.SetLocalScaleX( -1f );
		}

		public override void OpenImmediate() {
			contentPanel.transform.parent.gameObject.SetActive( true );
			base.OpenImmediate();
		}

		/// <summary>
		/// Both tweeners, the content panel's and its parent's, are handed to the base drawer,
		/// which animates them together.
		/// </summary>
		protected override uTools.Tweener[] GetDrawerTweens() {
			return new Tweener[]{
				contentPanel.GetComponent<Tweener>(),
				contentPanel.transform.parent.GetComponent<Tweener>()
			};
		}

		/// <summary>
		/// Classic mode hides the toggle and opens at once; switching back to non-classic only
		/// shows the button and leaves the drawer in its current state.
		/// </summary>
		public void SetSetting( bool isClassicType ) {
			this.isClassicType = isClassicType;

			button.gameObject.SetActive( !isClassicType );
			if( isClassicType ) {
				OpenImmediate();
			}
		}
	}
}
