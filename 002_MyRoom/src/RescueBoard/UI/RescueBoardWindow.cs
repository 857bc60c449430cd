/*
 * Drives the rescue board window, a prefab loaded from Resources and parented under the UI root.
 * Its update and close buttons raise the OnUpdateButtonClick and OnCloseButtonClick events, and
 * the back key raises the close event as well. SetFocusComponent gathers the buttons, list bars
 * and page controls for focus navigation. SetUseNoneBar shows or hides a placeholder bar for an
 * empty list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RescueBoard.UI {
	public class RescueBoardWindow : UiPanelControl {
		[SerializeField] private UILabel titleLabel = null;
		[SerializeField] private UILabel updateButtonLabel = null;
		[SerializeField] private UILabel closeButtonLabel = null;
		[SerializeField] private RescueInfoBar titleRescueInfo = null;
		[SerializeField] private BarPageControl barPageCtrl = null;
		[SerializeField] private ScrollBarPanel_lambda scrollBarPanel = null;
		public event Action OnUpdateButtonClick;
		public event Action OnCloseButtonClick;
		public UILabel TitleLabel { get { return this.titleLabel; } }
		public UILabel UpdateButtonLabel { get { return this.updateButtonLabel; } }
		public UILabel CloseButtonLabel { get { return this.closeButtonLabel; } }
		public RescueInfoBar TitleRescueInfo { get { return this.titleRescueInfo; } }
		public BarPageControl BarPageCtrl { get { return this.barPageCtrl; } }
		public ScrollBarPanel_lambda ScrollBarPanel { get { return this.scrollBarPanel; } }
		private UIFocusableComponent focusComponent = null;

		private NoneBar m_noneBar;

		/// <summary>
		/// Passing false to SetParent keeps the prefab's local position and scale under the UI root
		/// instead of preserving its world transform.
		/// </summary>
		public static RescueBoardWindow Create() {
			var obj = (GameObject)GameObject.Instantiate(Resources.Load("Prefab/UI/Window/RescueBoardWindow"));
			obj.transform.SetParent(GameSystemBase.UIRoot.transform, false);

			return obj.GetComponent<RescueBoardWindow>();
		}

		protected override void Awake() {
			base.Awake();
			// Rescue board: its focus is never requested; the back key reaches it by its inputEvent.
			inputEvent += BackEvent;
			var listPanel = this.ScrollBarPanel.BarRoot;

			// バーが見つからなかったときに表示する何もないバー
			m_noneBar = NoneBar.Create(ScrollBarPanel.BarRoot.transform, listPanel.cellWidth, listPanel.cellHeight, StringTable.GetStringTable(StringTable.TableData.K_RESCUEBOARD_LIST_NONE));
			m_noneBar.gameObject.SetActive(false);
		}

		public override void OnChildClick(GameObject component) {
			// Buttons are told apart by GameObject name, so these strings must match the prefab's
			// object names; clicks from any other child are ignored.
			switch(component.name) {
			case "UpdateButton":
				this.OnUpdateButtonClick();
				break;
			case "CloseButton":
				this.OnCloseButtonClick();
				break;
			}
		}

		public override void OnBackKey() {
			this.OnCloseButtonClick();
		}

		/// <summary>
		/// The button entries are the parents of their labels. Order is close, update, each list
		/// bar, left arrow, page input, right arrow.
		/// </summary>
		public void SetFocusComponent() {
			var components = new List<GameObject>();

			components.Add(this.closeButtonLabel.transform.parent.gameObject);
			components.Add(this.updateButtonLabel.transform.parent.gameObject);
			components.AddRange(this.scrollBarPanel.BarList);
			components.Add(barPageCtrl.LeftArrowObject);
			components.Add(barPageCtrl.PageInputObject);
			components.Add(barPageCtrl.RightArrowObject);

			// The first call creates the focus component; later calls hand the new list to the
			// existing one through SetParts instead of creating a second.
			if (!focusComponent) {
				focusComponent = UIFocusableComponent.Create(
					components,
					UIFocusableComponent.OperationMode.NONE,
					this.gameObject,
					true,
					null,
					true
				);
			} else {
				focusComponent.SetParts(components, false);
			}
		}

		
		public void SetUseNoneBar(bool useNoneBar) {
			m_noneBar.gameObject.SetActive(useNoneBar);
		}
	}
}
