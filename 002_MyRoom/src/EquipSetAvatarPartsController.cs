using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs the avatar screen of EquipSetManager: the avatar part bars of EquipSetWindow, the item
/// list of one part (AvatarChangeSelectWindow) and the preview with equip/remove
/// (AvatarChangeEquipWindow). Changes are written into Mane.CurrentSelectedAvatarList.
/// </summary>
public class EquipSetAvatarPartsController : MonoBehaviour
{
	const string PARTS_BAR_PATH = "Avatar/AvatarChangePartsBar";
	const string SELECT_WINDOW_PATH = "AvatarChangeSelectWindow";
	const string EQUIP_WINDOW_PATH = "AvatarChangeEquipWindow";

	public EquipSetManager Mane { get; set; }

	/// <summary>
	/// Called when the player closes the screen.
	/// </summary>
	public Action OnClose = () => { };

	/// <summary>
	/// Parts that a composite avatar armour of each sub kind covers. The first entry is the part
	/// it is worn on; the others are emptied when it is put on.
	/// </summary>
	public readonly Dictionary<ItemElementBase.NewItemSubKind, EquipListResponsePacket.AvatarParts[]> compositeAvatarArrayTable = new Dictionary<ItemElementBase.NewItemSubKind, EquipListResponsePacket.AvatarParts[]>
	{
		{ ItemElementBase.NewItemSubKind.OnePieceHeadgear, new EquipListResponsePacket.AvatarParts[] { EquipListResponsePacket.AvatarParts.TOP, EquipListResponsePacket.AvatarParts.UNDER, EquipListResponsePacket.AvatarParts.HEAD } },
		{ ItemElementBase.NewItemSubKind.OnePieceHood, new EquipListResponsePacket.AvatarParts[] { EquipListResponsePacket.AvatarParts.TOP, EquipListResponsePacket.AvatarParts.UNDER, EquipListResponsePacket.AvatarParts.HEAD } },
		{ ItemElementBase.NewItemSubKind.OnePieceHoodEx, new EquipListResponsePacket.AvatarParts[] { EquipListResponsePacket.AvatarParts.TOP, EquipListResponsePacket.AvatarParts.UNDER, EquipListResponsePacket.AvatarParts.HEAD } },
		{ ItemElementBase.NewItemSubKind.OnePieceMask, new EquipListResponsePacket.AvatarParts[] { EquipListResponsePacket.AvatarParts.TOP, EquipListResponsePacket.AvatarParts.UNDER } },
	};

	Dictionary<EquipListResponsePacket.AvatarParts, List<InventoryListResponsePacket.Bag>> avatarItemDic = new Dictionary<EquipListResponsePacket.AvatarParts, List<InventoryListResponsePacket.Bag>>();

	/// <summary>
	/// Avatar bag items that fit each part; every part has an entry, empty when nothing fits.
	/// </summary>
	public Dictionary<EquipListResponsePacket.AvatarParts, List<InventoryListResponsePacket.Bag>> AvatarItemDic
	{
		get { return avatarItemDic; }
	}

	EquipSetWindow window;
	AvatarChangeSelectWindow selectWindow;
	AvatarChangeEquipWindow equipWindow;
	List<AvatarChangePartsBar> partsBars = new List<AvatarChangePartsBar>();
	EquipListResponsePacket.AvatarParts currentParts;
	bool isBusy;

	public void CreateWindow(EquipSetWindow equipSetWindow)
	{
		window = equipSetWindow;
		window.OnCloseButtonClick = Close;
		window.OnBackKeyClick = Close;
		window.OnEquipSetNoChangeButtonClick = () => { if (!isBusy) { StartCoroutine(ChangeAvatarSet()); } };
		window.OnPartsClick = ClickParts;
		window.PartsBarPanel.BarClickFunc = ClickParts;

		selectWindow = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, SELECT_WINDOW_PATH).GetComponent<AvatarChangeSelectWindow>();
		selectWindow.ctrl = this;
		equipWindow = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, EQUIP_WINDOW_PATH).GetComponent<AvatarChangeEquipWindow>();
		equipWindow.ctrl = this;
		BuildAvatarItemDic();
	}

	public void SettingUiWords()
	{
		window.TitleLabel = StringTable.GetStringTable(StringTable.TableData.AVATAR_EQUIP);
		window.CloseButtonLabel = StringTable.GetStringTable(StringTable.TableData.ST_CLOSE);
	}

	/// <summary>
	/// Hides the list and the preview and blocks the window's clicks until the next switch.
	/// </summary>
	public void DisableWindow()
	{
		window.AllowClick = false;
		if (selectWindow != null) { selectWindow.gameObject.SetActive(false); }
		if (equipWindow != null) { equipWindow.gameObject.SetActive(false); }
	}

	/// <summary>
	/// Shows the part bars for the current avatar set and lets the player pick a part.
	/// </summary>
	public void OnChangeUiCategory()
	{
		window.EquipsetNoButtonLabel = Mane.CurrentAvatarSetNo.ToString();
		UpdatePartsBars();
		window.AllowClick = true;
		UIFocusableComponent focus = UIFocusableComponent.CreateAndSetFocus(window.GetFocusObjList(), UIFocusableComponent.OperationMode.NORMAL, window.gameObject);
		focus.SelectObject(window.TopObject, false);
	}

	/// <summary>
	/// True when the sub kind is a composite armour that also covers the head.
	/// </summary>
	public bool IsCompositeEquipIncludingHeadEquip(int itemsubKind)
	{
		return IsCompositeIncluding(itemsubKind, EquipListResponsePacket.AvatarParts.HEAD);
	}

	/// <summary>
	/// True when the sub kind is a composite armour that also covers the under part.
	/// </summary>
	public bool IsCompositeEquipIncludingUnderEquip(int itemsubKind)
	{
		return IsCompositeIncluding(itemsubKind, EquipListResponsePacket.AvatarParts.UNDER);
	}

	bool IsCompositeIncluding(int itemsubKind, EquipListResponsePacket.AvatarParts parts)
	{
		EquipListResponsePacket.AvatarParts[] covered;
		return compositeAvatarArrayTable.TryGetValue((ItemElementBase.NewItemSubKind)itemsubKind, out covered) && Array.IndexOf(covered, parts) > 0;
	}

	/// <summary>
	/// Accessory parts past the avatar accessory capacity take nothing; other parts take every
	/// item listed for them.
	/// </summary>
	public bool IsEquipableAccessory(ItemElement item, EquipListResponsePacket.AvatarParts parts)
	{
		int accessoryNo = AccessoryNumber(parts);
		return item != null && (accessoryNo == 0 || accessoryNo <= Mane.EquipListRes.avatarAccessoryCapacity);
	}

	/// <summary>
	/// Opens the preview of item for equipping (or removing) on parts.
	/// </summary>
	public void SwitchAvatarPreview(AvatarChangeEquipWindow.WindowMode mode, ItemElement item, long uid, EquipListResponsePacket.AvatarParts parts)
	{
		window.AllowClick = false;
		selectWindow.gameObject.SetActive(false);
		equipWindow.currentSelectParts = parts;
		equipWindow.Mode = mode;
		equipWindow.ItemUID = uid;
		equipWindow.SetActive(true);
		equipWindow.selectItem = item;
		UIFocusableComponent focus = UIFocusableComponent.CreateAndSetFocus(equipWindow.GetFocusObjList(), UIFocusableComponent.OperationMode.NORMAL, equipWindow.gameObject);
		equipWindow.SetFocusLink(focus, null, null);
		focus.SelectObject(equipWindow.defaultFocus, false);
	}

	/// <summary>
	/// Back to the part's item list.
	/// </summary>
	public void SwitchAvatarSelect()
	{
		equipWindow.SetActive(false);
		selectWindow.gameObject.SetActive(true);
		window.AllowClick = true;
	}

	public void SetFocusPrevSelectWindow()
	{
		UIFocusableComponent focus = UIFocusableComponent.CreateAndSetFocus(selectWindow.GetFocusObjList(), UIFocusableComponent.OperationMode.VERTICAL, selectWindow.gameObject);
		selectWindow.SetFocusLink(focus, null, null);
	}

	/// <summary>
	/// After the avatar was changed: reloads the lists, redraws the bars and shows the part's
	/// list again.
	/// </summary>
	public IEnumerator ChangeAvatarAfter(EquipListResponsePacket.AvatarParts parts)
	{
		isBusy = true;
		CommonUtilBase.CreateConnectDialog();
		yield return Mane.UpdateInfoRequiredEquipAvatarSet();
		CommonUtilBase.DeleteConnectDialog();
		BuildAvatarItemDic();
		UpdatePartsBars();
		currentParts = parts;
		SwitchAvatarSelect();
		selectWindow.ChangePartsCategory(parts);
		SetFocusPrevSelectWindow();
		isBusy = false;
	}

	/// <summary>
	/// The character as now dressed, for the preview.
	/// </summary>
	public AvatarDisplay CreatePreviewDisplay()
	{
		return (AvatarDisplay)((FieldPlayerController)PlayerController.inst).GetAvatar.Clone();
	}

	public void ResourcesDestroy()
	{
		if (selectWindow != null) { Destroy(selectWindow.gameObject); }
		if (equipWindow != null) { Destroy(equipWindow.gameObject); }
		selectWindow = null;
		equipWindow = null;
	}

	/// <summary>
	/// The avatar parts an item is worn on, read like GetEquipParts: avatar weapons in the right
	/// hand, avatar armour sub kind 1 head, 2 top, 3 under, 52 shield (left hand), the others on
	/// every accessory part. Empty for items that are not avatar items.
	/// </summary>
	public static EquipListResponsePacket.AvatarParts[] GetAvatarParts(ItemElement item)
	{
		if (item == null)
		{
			return new EquipListResponsePacket.AvatarParts[0];
		}
		if (item.itemKind == (int)ItemElementBase.NewItemKind.AVA_WEAPON)
		{
			return new EquipListResponsePacket.AvatarParts[] { EquipListResponsePacket.AvatarParts.RIGHT };
		}
		if (item.itemKind != (int)ItemElementBase.NewItemKind.AVA_ARMOR)
		{
			return new EquipListResponsePacket.AvatarParts[0];
		}
		switch (item.itemsubKind)
		{
		case 1:
			return new EquipListResponsePacket.AvatarParts[] { EquipListResponsePacket.AvatarParts.HEAD };
		case 2:
			return new EquipListResponsePacket.AvatarParts[] { EquipListResponsePacket.AvatarParts.TOP };
		case 3:
			return new EquipListResponsePacket.AvatarParts[] { EquipListResponsePacket.AvatarParts.UNDER };
		case 52:
			return new EquipListResponsePacket.AvatarParts[] { EquipListResponsePacket.AvatarParts.LEFT };
		default:
			return new EquipListResponsePacket.AvatarParts[] {
				EquipListResponsePacket.AvatarParts.ACCESSARY1, EquipListResponsePacket.AvatarParts.ACCESSARY2,
				EquipListResponsePacket.AvatarParts.ACCESSARY3, EquipListResponsePacket.AvatarParts.ACCESSARY4 };
		}
	}

	void BuildAvatarItemDic()
	{
		avatarItemDic.Clear();
		for (int i = 0; i < (int)EquipListResponsePacket.AvatarParts.MAX; i++)
		{
			avatarItemDic[(EquipListResponsePacket.AvatarParts)i] = new List<InventoryListResponsePacket.Bag>();
		}
		foreach (InventoryListResponsePacket.Bag bag in Mane.BagItemList)
		{
			ItemElement item = bag.itemElement ?? GlobalResources.GLOBAL_RESOURCES.itemData.find(bag.itemNo);
			foreach (EquipListResponsePacket.AvatarParts parts in GetAvatarParts(item))
			{
				avatarItemDic[parts].Add(bag);
			}
		}
	}

	/// <summary>
	/// One bar a part, with the icon and name of what the current avatar set puts there.
	/// </summary>
	void UpdatePartsBars()
	{
		if (window == null)
		{
			return;
		}
		if (partsBars.Count == 0)
		{
			window.PartsBarPanel.CreateAndSetBar<AvatarChangePartsBar>(
				(bar, i) => { bar.parts = (EquipListResponsePacket.AvatarParts)i; bar.name = "icon_"; },
				list => { partsBars = list; },
				(int)EquipListResponsePacket.AvatarParts.MAX,
				PARTS_BAR_PATH);
		}
		long[] avatarList = Mane.CurrentSelectedAvatarList;
		foreach (AvatarChangePartsBar bar in partsBars)
		{
			long uid = avatarList[(int)bar.parts];
			int index = uid == 0L ? -1 : Mane.BagItemList.FindIndex(_bag => _bag.itemUniqueNo == uid);
			ItemElement item = index < 0 ? null : GlobalResources.GLOBAL_RESOURCES.itemData.find(Mane.BagItemList[index].itemNo);
			bar.PartsName.text = item != null ? item.jpName : StringTable.GetStringTable(StringTable.TableData.AVATAR_CHANGE_BAR_STATUS_NON_ITEM);
			bar.SetIcon(item != null ? item.iconPath : string.Empty);
			int accessoryNo = AccessoryNumber(bar.parts);
			bar.IsExtend = accessoryNo == 0 || accessoryNo <= Mane.EquipListRes.avatarAccessoryCapacity;
			if (bar.parts == currentParts && selectWindow != null && selectWindow.gameObject.activeSelf)
			{
				bar.Select();
			}
			else
			{
				bar.NonSelect();
			}
			if (!bar.IsExtend)
			{
				bar.ChangeNonExtendState(StringTable.GetStringTable(StringTable.TableData.COMMON_EQUIPMENT_NONE));
			}
		}
	}

	static int AccessoryNumber(EquipListResponsePacket.AvatarParts parts)
	{
		switch (parts)
		{
		case EquipListResponsePacket.AvatarParts.ACCESSARY1: return 1;
		case EquipListResponsePacket.AvatarParts.ACCESSARY2: return 2;
		case EquipListResponsePacket.AvatarParts.ACCESSARY3: return 3;
		case EquipListResponsePacket.AvatarParts.ACCESSARY4: return 4;
		default: return 0;
		}
	}

	void ClickParts(GameObject obj)
	{
		AvatarChangePartsBar bar = obj.GetComponent<AvatarChangePartsBar>();
		if (bar == null || isBusy || !bar.IsExtend)
		{
			return;
		}
		currentParts = bar.parts;
		foreach (AvatarChangePartsBar other in partsBars)
		{
			if (other == bar) { other.Select(); } else { other.NonSelect(); }
		}
		equipWindow.SetActive(false);
		selectWindow.gameObject.SetActive(true);
		selectWindow.ChangePartsCategory(currentParts);
		SetFocusPrevSelectWindow();
	}

	IEnumerator ChangeAvatarSet()
	{
		isBusy = true;
		DisableWindow();
		CommonUtilBase.CreateConnectDialog();
		yield return Mane.ChangeNextAvatarSet();
		yield return Mane.UpdateInfoRequiredEquipAvatarSet();
		CommonUtilBase.DeleteConnectDialog();
		BuildAvatarItemDic();
		OnChangeUiCategory();
		isBusy = false;
	}

	void Close()
	{
		if (isBusy)
		{
			return;
		}
		window.AllowClick = false;
		OnClose();
	}
}
