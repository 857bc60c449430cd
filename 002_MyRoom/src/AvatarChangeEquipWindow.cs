/*
 * Runs a panel where the player confirms equipping or removing one avatar part chosen in a
 * controller (ctrl) that owns the current selection. Setting selectItem starts a 3D preview and
 * loads the item's name, description and icon; Mode picks the OK label. Clicks are routed by the
 * clicked object's name through ClickTask. On OK, each nonzero item in the server's avatar list is
 * taken off over the network, the selection list is edited for the chosen slot, and then its
 * nonzero entries are put on one by one. The back key is blocked while that exchange runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AvatarChangeEquipWindow : UiPanelControl
{
	public enum WindowMode
	{
		Equip = 0,
		Remove = 1,
	}

	[SerializeField]
	private UILabel m_TitleLabel;

	[SerializeField]
	private GameObject detailButton;

	[SerializeField]
	private UILabel detailButtonText;

	[SerializeField]
	private UISprite detailButtonSprite;

	[SerializeField]
	private ItemDescPanel m_ItemDescPanel;

	[SerializeField]
	private GameObject previewButton;

	[SerializeField]
	private UILabel previewButtonText;

	[SerializeField]
	private UISprite previewButtonSprite;

	[SerializeField]
	private UILabel m_OKButtonLabel;

	[SerializeField]
	private UILabel m_CancelButtonLabel;

	[SerializeField]
	private UISlicedSprite m_IconSprite;

	[SerializeField]
	private UILabel m_BarLabel;

	/// <summary>
	/// Equip writes m_ItemUID into the selected slot, and Remove writes zero there; the mode also
	/// picks the sound and the result text after a successful update.
	/// </summary>
	private WindowMode m_Mode;

	private ItemElement m_SelectItem;

	/// <summary>
	/// Unique number of the item to put on; UpdateItemUniqueId replaces it with zero in Remove
	/// mode.
	/// </summary>
	private long m_ItemUID;

	private string m_ErrMsg;

	/// <summary>
	/// Gates OnBackKey; ClickOK clears it for the network exchange and sets it again on failure or
	/// once the result window is gone.
	/// </summary>
	private bool m_isBackKey;

	/// <summary>
	/// True while the description root is shown instead of the preview; SetViewer and SetActive
	/// read it to keep the 3D preview hidden in that mode.
	/// </summary>
	private bool isDetailMode;

	/// <summary>
	/// Drops a click that arrives while another is being handled; ClickOK runs as its own
	/// coroutine, so this flag does not cover the OK exchange.
	/// </summary>
	private bool isClickTask;

	/// <summary>
	/// Reset to false at the start of UpdateEquipAvatar and set true only after every put-on
	/// request succeeds; ClickOK reads it after waiting on that coroutine.
	/// </summary>
	private bool m_UpdateSucceeded;

	[SerializeField]
	private AvatarPreview avatarPreview;

	[SerializeField]
	private GameObject previewRootObj;

	[SerializeField]
	private Camera prevCamera;

	[SerializeField]
	private Collider previewButtonCollider;

	[SerializeField]
	private GameObject avatarPreviewObject;

	[SerializeField]
	private GameObject previewBack;

	[SerializeField]
	private GameObject detailRootObj;

	[SerializeField]
	private Transform leftTop;

	[SerializeField]
	private Transform rightButtom;

	/// <summary>
	/// Slot being edited; its int value indexes the selection array in UpdateItemUniqueId and is
	/// mapped to a preview site by AvatarPartsToSite.
	/// </summary>
	public EquipListResponsePacket.AvatarParts currentSelectParts { private get; set; }

	public EquipSetAvatarPartsController ctrl { get; set; }

	public GameObject cancelObject
	{
		get
		{
			return m_CancelButtonLabel.transform.parent.gameObject;
		}
	}

	public GameObject defaultFocus
	{
		get
		{
			return m_OKButtonLabel.transform.parent.gameObject;
		}
	}

	public ItemElement selectItem
	{
		set
		{
			m_SelectItem = value;
			// Started on ctrl rather than on this panel, because Unity cannot start a coroutine on
			// an inactive GameObject and this panel may be hidden at that point.
			ctrl.StartCoroutine(SetItemInfo());
		}
	}

	/// <summary>
	/// The site a part is shown on: top, under and head as body, leg and head, the right hand as
	/// the weapon, the left as the shield, and the accessories as accessories.
	/// </summary>
	private static EquipSite AvatarPartsToSite(EquipListResponsePacket.AvatarParts parts)
	{
		switch (parts)
		{
		case EquipListResponsePacket.AvatarParts.TOP:
			return EquipSite.Body;
		case EquipListResponsePacket.AvatarParts.UNDER:
			return EquipSite.Leg;
		case EquipListResponsePacket.AvatarParts.HEAD:
			return EquipSite.Head;
		case EquipListResponsePacket.AvatarParts.RIGHT:
			return EquipSite.Weapon;
		case EquipListResponsePacket.AvatarParts.LEFT:
			return EquipSite.Shield;
		default:
			return EquipSite.Accessory;
		}
	}

	/// <summary>
	/// Only itemNo is filled in the Bag passed to the description lookup. The preview starts at
	/// once, and the label, text and icon are set when the description callback arrives.
	/// </summary>
	private IEnumerator SetItemInfo()
	{
		InventoryListResponsePacket.Bag item = default(InventoryListResponsePacket.Bag);
		item.itemNo = m_SelectItem.itemNo;
		SetViewer(m_SelectItem, AvatarPartsToSite(currentSelectParts));
		yield return ItemDescription.SetDescription(item, 0, delegate(ItemDescription.ItemDescInfo dec)
		{
			m_BarLabel.text = dec.name;
			m_ItemDescPanel.DescText = dec.desc;
			AtlasResources.inst.SetItemSpriteAtlas(m_IconSprite, dec.iconPath);
		});
	}

	public WindowMode Mode
	{
		set
		{
			m_Mode = value;
			SetOKLabel();
		}
	}

	public long ItemUID
	{
		set
		{
			m_ItemUID = value;
		}
	}

	/// <summary>
	/// Fills the fixed labels from the string table and enables the back key. The detail and
	/// preview buttons get a UiComponentControl pointing back at this panel, so their clicks reach
	/// OnChildClick.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		m_TitleLabel.text = StringTable.GetStringTable((StringTable.TableData)2221);
		detailButtonText.text = StringTable.GetStringTable((StringTable.TableData)5523);
		previewButtonText.text = StringTable.GetStringTable((StringTable.TableData)5524);
		m_CancelButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)2235);
		m_isBackKey = true;
		detailButton.AddComponent<UiComponentControl>().panelControll = this;
		previewButton.AddComponent<UiComponentControl>().panelControll = this;
	}

	private void SetOKLabel()
	{
		if (m_Mode == WindowMode.Equip)
		{
			m_OKButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)2222);
		}
		else
		{
			m_OKButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)2223);
		}
	}

	private void Start()
	{
		InitViewers();
	}

	public override void OnChildClick(GameObject component)
	{
		if (isClickTask)
		{
			return;
		}
		isClickTask = true;
		StartCoroutine(ClickTask(component));
	}

	/// <summary>
	/// Compares the clicked object's name against four fixed names; a name that matches none of
	/// them does nothing. No step yields before the end, so the flag is cleared within the same
	/// frame.
	/// </summary>
	private IEnumerator ClickTask(GameObject component)
	{
		string test = component.name;
		if (test == Module.gxo<string>(3455519988u))
		{
			StartCoroutine(ClickOK());
		}
		else if (test == Module.gxm<string>(2105570631u))
		{
			ClickPreviewButton();
		}
		else if (test == Module.gxm<string>(3803067795u))
		{
			ClickDetailButton();
		}
		else if (test == Module.gxl<string>(3933699887u))
		{
			SwitchEquipSelect();
		}
		isClickTask = false;
		yield break;
	}

	/// <summary>
	/// Shows the connecting dialog around the update. On failure it returns with the back key
	/// re-enabled; on success it disables the controller's window and shows the result.
	/// </summary>
	private IEnumerator ClickOK()
	{
		m_isBackKey = false;
		CommonUtilBase.CreateConnectDialog();
		yield return UpdateEquipAvatar();
		CommonUtilBase.DeleteConnectDialog();
		if (!m_UpdateSucceeded)
		{
			m_isBackKey = true;
			yield break;
		}
		if ((bool)ctrl)
		{
			ctrl.DisableWindow();
		}
		// The result text picks between the equip and remove messages by mode only; a failed
		// exchange returns above without showing it.
		string strErrMsg = ((m_Mode != WindowMode.Equip) ? StringTable.GetStringTable((StringTable.TableData)2226) : StringTable.GetStringTable((StringTable.TableData)2225));
		// When the result window is answered, ctrl rebuilds the avatar for the edited slot.
		OkWindowExec okWindow = OkWindowExec.Create(delegate(bool res)
		{
			if ((bool)ctrl)
			{
				ctrl.StartCoroutine(ctrl.ChangeAvatarAfter(currentSelectParts));
			}
			m_isBackKey = true;
		}, StringTable.GetStringTable((StringTable.TableData)2224), strErrMsg);
		// Unity's bool conversion turns false once the window object is destroyed, so this waits
		// until the window closes.
		while ((bool)okWindow)
		{
			yield return null;
		}
		m_isBackKey = true;
	}

	/// <summary>
	/// Works in two phases: it takes off every nonzero UID in the server's avatar list, then puts
	/// on the edited selection. An inResult of 0 in either phase stops the coroutine with
	/// m_UpdateSucceeded left false.
	/// </summary>
	private IEnumerator UpdateEquipAvatar()
	{
		EquipPutOnRequestPacket.EquipPoint equipPoint = EquipPutOnRequestPacket.EquipPoint.AUTO;
		byte inResult = 0;
		m_UpdateSucceeded = false;
		EquipListResponsePacket equipList = ctrl.Mane.EquipListRes;
		long itemUID = 0L;
		for (int i = 0; i < equipList.avatarItemList.Length; i++)
		{
			itemUID = equipList.avatarItemList[i];
			if (itemUID == 0L)
			{
				continue;
			}
			yield return NetManager.inst.ExchangePacket(delegate(EquipTakeOffResponsePacket obj)
			{
				inResult = obj.inResult;
			}, new EquipTakeOffRequestPacket(itemUID));
			if (inResult == 0)
			{
				CommonUtilBase.DeleteConnectDialog();
				yield break;
			}
		}
		// The snapshot is cloned because UpdateItemUniqueId edits the controller's selection array
		// in place.
		long[] previousList = (long[])ctrl.Mane.CurrentSelectedAvatarList.Clone();
		long[] avatarItemList = UpdateItemUniqueId(m_Mode, m_ItemUID, m_SelectItem);
		itemUID = 0L;
		for (int j = 0; j < avatarItemList.Length; j++)
		{
			itemUID = avatarItemList[j];
			if (itemUID == 0L)
			{
				continue;
			}
			// The array index doubles as the AvatarParts value, so the list order must match that
			// enum; the weapons and accessories go to their points, the clothes are placed by the
			// server (AUTO).
			switch ((EquipListResponsePacket.AvatarParts)j)
			{
			case EquipListResponsePacket.AvatarParts.RIGHT:
				equipPoint = EquipPutOnRequestPacket.EquipPoint.WEAPON_MAIN;
				break;
			case EquipListResponsePacket.AvatarParts.LEFT:
				equipPoint = EquipPutOnRequestPacket.EquipPoint.WEAPON_SUB;
				break;
			case EquipListResponsePacket.AvatarParts.ACCESSARY1:
				equipPoint = EquipPutOnRequestPacket.EquipPoint.ACCESSARY_ONE;
				break;
			case EquipListResponsePacket.AvatarParts.ACCESSARY2:
				equipPoint = EquipPutOnRequestPacket.EquipPoint.ACCESSARY_TWO;
				break;
			case EquipListResponsePacket.AvatarParts.ACCESSARY3:
				equipPoint = EquipPutOnRequestPacket.EquipPoint.ACCESSARY_THREE;
				break;
			case EquipListResponsePacket.AvatarParts.ACCESSARY4:
				equipPoint = EquipPutOnRequestPacket.EquipPoint.ACCESSARY_FOUR;
				break;
			default:
				equipPoint = EquipPutOnRequestPacket.EquipPoint.AUTO;
				break;
			}
			yield return NetManager.inst.ExchangePacket(delegate(EquipPutOnResponsePacket obj)
			{
				inResult = obj.inResult;
			}, new EquipPutOnRequestPacket(itemUID, (int)equipPoint, false));
			if (inResult == 0)
			{
				// Copies the pre-edit snapshot back over the edited list, so a failed put-on does
				// not leave the edited selection behind.
				Array.Copy(previousList, avatarItemList, previousList.Length);
				CommonUtilBase.DeleteConnectDialog();
				yield break;
			}
		}
		// The sound plays only after every put-on request has succeeded.
		m_UpdateSucceeded = true;
		if (m_Mode == WindowMode.Equip)
		{
			UISoundManager.PlaySound(UISoundManager.SoundType.Equipment);
		}
		else
		{
			UISoundManager.PlaySound(UISoundManager.SoundType.Disarmament);
		}
	}

	/// <summary>
	/// For example, in Remove mode with HEAD selected, the slot at (int)HEAD becomes 0.
	/// Composite-armour slots are cleared first, and index 4 is cleared for a two-hand weapon. The
	/// array is then handed to UpdateEquipAvatar.
	/// </summary>
	private long[] UpdateItemUniqueId(WindowMode mode, long UniqueId, ItemElement item)
	{
		if (mode == WindowMode.Remove)
		{
			UniqueId = 0L;
		}
		long[] avatarItemList = ctrl.Mane.CurrentSelectedAvatarList;
		RemoveCompositeAvatar(item, avatarItemList);
		if (item.isTwoHandWeapon)
		{
			avatarItemList[4] = 0L;
		}
		avatarItemList[(int)currentSelectParts] = UniqueId;
		return avatarItemList;
	}

	/// <summary>
	/// Only avatar armour changes other slots. A shield clears slot 0. Otherwise, every slot listed
	/// for the item's subkind in compositeAvatarArrayTable is zeroed. Slot 0 is also cleared when
	/// the item held there is itself composite and covers the selected part.
	/// </summary>
	private void RemoveCompositeAvatar(ItemElement item, long[] avatarItemList)
	{
		if (!item.isAvatarArmor)
		{
			return;
		}
		if (item.isShield)
		{
			avatarItemList[0] = 0L;
			return;
		}
		ItemElementBase.NewItemSubKind itemsubKind = (ItemElementBase.NewItemSubKind)item.itemsubKind;
		if (GenericDictionaryExtention.ContainsKey(ctrl.compositeAvatarArrayTable, itemsubKind))
		{
			EquipListResponsePacket.AvatarParts[] array = ctrl.compositeAvatarArrayTable[itemsubKind];
			for (int i = 0; i < array.Length; i++)
			{
				avatarItemList[(int)array[i]] = 0L;
			}
		}
		long topUID = avatarItemList[0];
		if (topUID == 0L)
		{
			return;
		}
		// Resolves the UID in slot 0 to a bag entry and then to item data by itemNo; if no item
		// data is found, slot 0 is kept.
		InventoryListResponsePacket.Bag topItemData = ctrl.Mane.BagItemList.Find((InventoryListResponsePacket.Bag _bag) => topUID == _bag.itemUniqueNo);
		ItemElement topItem = GlobalResources.GLOBAL_RESOURCES.itemData.find(topItemData.itemNo);
		if (topItem == null)
		{
			return;
		}
		ItemElementBase.NewItemSubKind itemsubKind2 = (ItemElementBase.NewItemSubKind)topItem.itemsubKind;
		if (!GenericDictionaryExtention.ContainsKey(ctrl.compositeAvatarArrayTable, itemsubKind2))
		{
			return;
		}
		EquipListResponsePacket.AvatarParts[] topCompositeParts = ctrl.compositeAvatarArrayTable[itemsubKind2];
		// FindIndex returns -1 when the part is absent. The selected part must appear after the
		// first position, so if topCompositeParts is [X, selected] the result is 1 and slot 0 is
		// cleared, while [selected, X] gives 0 and keeps it.
		if (Array.FindIndex(topCompositeParts, (EquipListResponsePacket.AvatarParts parts) => parts == currentSelectParts) > 0)
		{
			avatarItemList[0] = 0L;
		}
	}

	/// <summary>
	/// Acts only from detail mode. It swaps the roots recursively and rebuilds the preview for the
	/// selected item without a site.
	/// </summary>
	private void ClickPreviewButton()
	{
		if (!isDetailMode)
		{
			return;
		}
		CommonUtilBase.SetActiveRecursively(detailRootObj, false);
		CommonUtilBase.SetActiveRecursively(previewRootObj, true);
		ChangeButtonState(false, true);
		isDetailMode = false;
		if (m_SelectItem != null)
		{
			SetViewer(m_SelectItem);
		}
	}

	/// <summary>
	/// Acts only outside detail mode; it hides both the preview root and the avatar preview object
	/// before showing the details.
	/// </summary>
	private void ClickDetailButton()
	{
		if (isDetailMode)
		{
			return;
		}
		previewRootObj.SetActive(false);
		ChangeButtonState(true, false);
		avatarPreviewObject.SetActive(false);
		detailRootObj.SetActive(true);
		isDetailMode = true;
	}

	/// <summary>
	/// Tints the active tab with a translucent green (84, 255, 0, 80) and sets the other tab to
	/// white.
	/// </summary>
	private void ChangeButtonState(bool isDetailMode, bool isEnablePrev)
	{
		Color white = Color.white;
		Color value = new Color32((byte)84, (byte)255, (byte)0, (byte)80);
		if (isDetailMode)
		{
			detailButtonSprite.spriteName = Module.gxl<string>(357909685u);
			detailButtonSprite.color = value;
			previewButtonSprite.spriteName = Module.gxl<string>(2875652716u);
			previewButtonSprite.color = white;
		}
		else
		{
			detailButtonSprite.spriteName = Module.gxl<string>(2875652716u);
			detailButtonSprite.color = white;
			previewButtonSprite.spriteName = Module.gxn<string>(2602893822u);
			previewButtonSprite.color = value;
		}
	}

	/// <summary>
	/// Returns to the selection window unless an OK exchange is running.
	/// </summary>
	public override void OnBackKey()
	{
		if (m_isBackKey)
		{
			SwitchEquipSelect();
		}
	}

	/// <summary>
	/// Places the preview camera at the panel's local position plus the preview background's
	/// offset, scaled to the background, and starts in preview mode.
	/// </summary>
	private void InitViewers()
	{
		Vector3 value = transform.localPosition + previewBack.transform.localPosition;
		CommonUtil.SetPreviewCameraSetting(prevCamera, value, previewBack.transform.localScale);
		isDetailMode = false;
		previewRootObj.SetActive(!isDetailMode);
		detailRootObj.SetActive(isDetailMode);
	}

	/// <summary>
	/// Ends any running preview and gives it a fresh base avatar from ctrl before showing the item.
	/// </summary>
	private void SetViewer(ItemElement element)
	{
		avatarPreviewObject.SetActive(!isDetailMode);
		avatarPreview.PreviewEnd();
		avatarPreview.BaseAvatar = ctrl.CreatePreviewDisplay();
		avatarPreview.PreviewStart(element);
	}

	/// <summary>
	/// Same as the overload above, but shows the item on the given equip site.
	/// </summary>
	private void SetViewer(ItemElement element, EquipSite site)
	{
		avatarPreviewObject.SetActive(!isDetailMode);
		avatarPreview.PreviewEnd();
		avatarPreview.BaseAvatar = ctrl.CreatePreviewDisplay();
		avatarPreview.PreviewStart(element, site);
	}

	/// <summary>
	/// Stops the preview and destroys its object; called on teardown.
	/// </summary>
	private void DestroyViewer()
	{
		if (avatarPreviewObject != null)
		{
			avatarPreview.PreviewEnd();
			avatarPreview = null;
			UnityEngine.Object.Destroy(avatarPreviewObject);
		}
	}

	/// <summary>
	/// Enabling in preview mode rebuilds the preview for the selected item at its slot's site;
	/// disabling, or enabling in detail mode, hides the preview object.
	/// </summary>
	public void SetActive(bool enable)
	{
		gameObject.SetActive(enable);
		if (enable && !isDetailMode)
		{
			SetViewer(m_SelectItem, AvatarPartsToSite(currentSelectParts));
			return;
		}
		avatarPreviewObject.SetActive(false);
	}

	/// <summary>
	/// Hands control back to the controller's part selection and moves focus to the previous
	/// window.
	/// </summary>
	private void SwitchEquipSelect()
	{
		ctrl.SwitchAvatarSelect();
		avatarPreviewObject.SetActive(false);
		ctrl.SetFocusPrevSelectWindow();
	}

	/// <summary>
	/// Links focus among the first description item, OK and Cancel. The description item lists OK
	/// twice, and OK and Cancel each list the description item twice and then each other.
	/// </summary>
	public void SetFocusLink(UIFocusableComponent focusCom, GameObject left, GameObject right)
	{
		GameObject descFocusObj = m_ItemDescPanel.GetFocusObjList()[0];
		GameObject okButtonObj = m_OKButtonLabel.transform.parent.gameObject;
		GameObject cancelButtonObj = m_CancelButtonLabel.transform.parent.gameObject;
		focusCom.AddItemLinkElem(new UIFocusableItemLinkElem(descFocusObj, okButtonObj, okButtonObj, null, null));
		focusCom.AddItemLinkElem(new UIFocusableItemLinkElem(okButtonObj, descFocusObj, descFocusObj, cancelButtonObj, cancelButtonObj));
		focusCom.AddItemLinkElem(new UIFocusableItemLinkElem(cancelButtonObj, descFocusObj, descFocusObj, okButtonObj, okButtonObj));
	}

	/// <summary>
	/// Returns the panel's focusable objects: the two tab buttons, the preview reset button, the
	/// description items, then OK and Cancel.
	/// </summary>
	public List<GameObject> GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();
		list.Add(detailButton);
		list.Add(previewButton);
		list.Add(avatarPreview.resetButton);
		list.AddRange(m_ItemDescPanel.GetFocusObjList());
		list.Add(m_OKButtonLabel.transform.parent.gameObject);
		list.Add(m_CancelButtonLabel.transform.parent.gameObject);
		return list;
	}

	/// <summary>
	/// Removes the preview object along with this panel.
	/// </summary>
	private void OnDestroy()
	{
		DestroyViewer();
	}
}
