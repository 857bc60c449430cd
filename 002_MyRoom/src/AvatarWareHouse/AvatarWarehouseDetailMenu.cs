/*
 * Shows one warehouse item in a modal dialog. The caller builds the dialog with Create and passes
 * the item and a result callback through SetItemInfo. Start then shows the description area, fills
 * the labels, places the preview camera over the background and sets the focus order. Button
 * clicks and the back key go through one isTask guard, so only one action runs at a time. Close,
 * back and OK report false or true to the callback and destroy the dialog. Detail and Preview
 * switch between the text description and a 3D avatar preview of the stored item.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace AvatarWareHouse
{
	public class AvatarWarehouseDetailMenu : UiPanelControl
	{
		[SerializeField]
		private UILabel titleTextLabel;
		[SerializeField]
		private UILabel detailButtonLabel;
		[SerializeField]
		private UILabel previewButtonLabel;
		[SerializeField]
		private UILabel okButtonLabel;
		[SerializeField]
		private UILabel closeButtonLabel;

		[SerializeField]
		private GameObject detailButton;
		[SerializeField]
		private GameObject previewButton;
		[SerializeField]
		private GameObject okButton;
		[SerializeField]
		private GameObject closeButton;

		[SerializeField]
		private ItemDescPanel descPanel;
		[SerializeField]
		private DispItemBarBase dispBar;

		[SerializeField]
		private GameObject detailArea;
		[SerializeField]
		private GameObject previewArea;

		/// <summary>
		/// Set while a click or back-key action runs, and cleared on every exit path of each
		/// handler; any input that arrives while it is set is ignored.
		/// </summary>
		private bool isTask;

		/// <summary>
		/// Result callback stored by SetItemInfo; it is called with true for OK and false for close
		/// or back, so SetItemInfo must run before either button can be used.
		/// </summary>
		System.Action<bool> dst;

		private bool isDispPreview;

		ItemElement item;

		UIFocusableComponent focus;

		[SerializeField]
		private GameObject m_AvatarPreviewObject;
		[SerializeField]
		private AvatarPreview m_AvatarPreview;

		[SerializeField]
		private Camera m_PrevCamera;
		[SerializeField]
		private GameObject previewBG;

		private readonly Rect viewPort = new Rect(0.331f, 0.17f, 0.34f, 0.59f);

		public AvatarWarehouseDetailMenu()
		{
		}

		public static AvatarWarehouseDetailMenu Create()
		{
			var menu = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "AvatarWarehouseDetailMenu").GetComponent<AvatarWarehouseDetailMenu>();
			return menu;
		}

		/// <summary>
		/// Must be called before Preview is clicked, because item is what PreviewStart later shows.
		/// </summary>
		public void SetItemInfo(InventoryListResponsePacket.Bag selectItem, System.Action<bool> dst)
		{
			this.dst = dst;
			dispBar.SetItemInfo(selectItem);
			descPanel.DescText = selectItem.itemElement.jpDescription;
			item = selectItem.itemElement;
		}

		// Use this for initialization
		void Start()
		{
			isDispPreview = false;
			detailArea.SetActive(true);
			previewArea.SetActive(false);
			SetText();
			// The camera is placed at the menu's local position plus the background's local
			// position and takes the background's scale, so the preview sits over previewBG.
			CommonUtil.SetPreviewCameraSetting(m_PrevCamera, transform.localPosition + previewBG.transform.localPosition, previewBG.transform.localScale);
			SetFocus();
		}

		void SetText()
		{
			titleTextLabel.text = StringTable.GetStringTable(StringTable.TableData.Static_AVATARWAREHOUSE_DETAILMENU_8_10038);
			detailButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.Static_AVATARWAREHOUSE_DETAILMENU_8_10039);
			previewButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.Static_AVATARWAREHOUSE_DETAILMENU_8_10040);
			okButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.Static_COMMON_64_104);
			closeButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.Static_COMMON_64_103);
		}

		public override void OnChildClick(GameObject component)
		{
			if (isTask)
			{
				return;
			}
			isTask = true;
			// The guard is raised before the coroutine starts; each handler then runs
			// synchronously inside ClickTask and lowers it.
			StartCoroutine(ClickTask(component));
		}

		private IEnumerator ClickTask(GameObject component)
		{
			var componentName = component.name;

			if (componentName == "CloseButton")
			{
				ClickCloseButton();
			}
			else if (componentName == "OKButton")
			{
				ClickOKButton();
			}
			else if (componentName == "DetailButton")
			{
				ClickDetailButton();
			}
			else if (componentName == "PreviewButton")
			{
				ClickPreviewButton();
			}
			else
			{
				// Names with no handler would never release the guard, so it is cleared here.
				isTask = false;
				yield break;
			}
		}

		private void ClickCloseButton()
		{
			dst(false);
			isTask = false;
			Destroy(this.gameObject);
		}

		private void ClickOKButton()
		{
			dst(true);
			isTask = false;
			Destroy(this.gameObject);
		}

		private void ClickDetailButton()
		{
			// Clicking Detail while the detail area is already showing only releases the guard.
			if (!isDispPreview)
			{
				isTask = false;
				return;
			}
			isDispPreview = false;
			previewArea.SetActive(false);
			m_AvatarPreviewObject.SetActive(false);
			detailArea.SetActive(true);
			isTask = false;
		}

		private void ClickPreviewButton()
		{
			if (isDispPreview)
			{
				isTask = false;
				return;
			}
			isDispPreview = true;
			previewArea.SetActive(true);
			detailArea.SetActive(false);
			m_AvatarPreviewObject.SetActive(true);
			// Any earlier preview is ended before a new one starts for the current item.
			m_AvatarPreview.PreviewEnd();
			m_AvatarPreview.PreviewStart(item);
			isTask = false;
		}

		public override void OnBackKey()
		{
			if (isTask)
			{
				return;
			}
			isTask = true;
			ClickCloseButton();
			isTask = false;
		}

		private void SetFocus()
		{
			// Focus moves in the list order: detail, preview, OK, then close.
			focus = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, this.gameObject);
		}
		private List<GameObject> GetFocusObjList()
		{
			List<GameObject> focusObjList = new List<GameObject>();
			focusObjList.Add(detailButton);
			focusObjList.Add(previewButton);
			focusObjList.Add(okButton);
			focusObjList.Add(closeButton);
			return focusObjList;
		}
	}
}
