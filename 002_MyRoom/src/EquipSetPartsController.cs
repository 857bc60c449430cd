using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs the equipment screen of EquipSetManager: the part bars of EquipSetWindow, the item list of
/// one part (EquipSelectListWindow) and the equip/remove confirmation (EquipChangeConformWindow).
/// The data it shows lives in Mane; Init reloads it from the server.
/// </summary>
public class EquipSetPartsController : MonoBehaviour
{
	/// <summary>
	/// Tutorial guide: RECOMMEND points at the list's recommend button, EQUIPPED at the window's
	/// close button after an item was equipped, CLOSE once the player closes (the manager then
	/// tells the tutorial). NONE outside the tutorial.
	/// </summary>
	public enum TUTORIAL_STATE
	{
		NONE,
		RECOMMEND,
		EQUIPPED,
		CLOSE,
	}

	const string PARTS_BAR_PATH = "EquipPartsBar";
	const string SELECT_LIST_WINDOW_PATH = "EquipSelectListWindow";
	const string CONFORM_WINDOW_PATH = "EquipChangeConformWindow";
	const string PARTS_BAR_NAME = "icon_";

	public EquipSetManager Mane { get; set; }

	/// <summary>
	/// Called when the player closes the screen.
	/// </summary>
	public Action OnClose = () => { };

	public TUTORIAL_STATE tutorialState { get; private set; }

	Dictionary<EquipListResponsePacket.EquipParts, List<InventoryListResponsePacket.Bag>> equipItemDic = new Dictionary<EquipListResponsePacket.EquipParts, List<InventoryListResponsePacket.Bag>>();

	/// <summary>
	/// Bag items that fit each part; every part has an entry, empty when nothing fits.
	/// </summary>
	public Dictionary<EquipListResponsePacket.EquipParts, List<InventoryListResponsePacket.Bag>> EquipItemDic
	{
		get { return equipItemDic; }
	}

	EquipSetWindow window;
	EquipSelectListWindow selectWindow;
	EquipChangeConformWindow conformWindow;
	List<EquipPartsBar> partsBars = new List<EquipPartsBar>();
	EquipListResponsePacket.EquipParts currentParts;
	bool isBusy;

	public bool AllowClick
	{
		get { return window != null && window.AllowClick; }
		set { if (window != null) { window.AllowClick = value; } }
	}

	/// <summary>
	/// Wires the window's buttons and creates the (hidden) list and confirmation windows.
	/// </summary>
	public void CreateWindow(EquipSetWindow equipSetWindow)
	{
		window = equipSetWindow;
		window.TitleLabel = StringTable.GetStringTable(StringTable.TableData.EQUIPMENT_SELECT);
		window.CloseButtonLabel = StringTable.GetStringTable(StringTable.TableData.ST_CLOSE);
		window.OnCloseButtonClick = Close;
		window.OnBackKeyClick = Close;
		window.OnEquipSetNoChangeButtonClick = () => { if (!isBusy) { StartCoroutine(ChangeEquipSet()); } };
		window.OnPartsClick = ClickParts;
		window.PartsBarPanel.BarClickFunc = ClickParts;

		selectWindow = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, SELECT_LIST_WINDOW_PATH).GetComponent<EquipSelectListWindow>();
		selectWindow.Ctrl = this;
		selectWindow.OnEquipBar = ClickEquipBar;
		selectWindow.OnRecommendClick = ClickRecommend;
		conformWindow = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, CONFORM_WINDOW_PATH).GetComponent<EquipChangeConformWindow>();
		conformWindow.Ctrl = this;

		tutorialState = TutorialFlowManager.instance ? TUTORIAL_STATE.RECOMMEND : TUTORIAL_STATE.NONE;
		BuildEquipItemDic();
	}

	/// <summary>
	/// Hides the list and confirmation and blocks the window's clicks until the next switch.
	/// </summary>
	public void DisableWindow()
	{
		AllowClick = false;
		if (selectWindow != null) { selectWindow.gameObject.SetActive(false); }
		if (conformWindow != null) { conformWindow.gameObject.SetActive(false); }
	}

	/// <summary>
	/// Shows the part bars for the current set and lets the player pick a part.
	/// </summary>
	public void OnChangeUiCategory()
	{
		window.EquipsetNoButtonLabel = Mane.CurrentEquipSetNo.ToString();
		UpdatePartsBars();
		AllowClick = true;
		UIFocusableComponent focus = UIFocusableComponent.CreateAndSetFocus(window.GetFocusObjList(), UIFocusableComponent.OperationMode.NORMAL, window.gameObject);
		focus.SelectObject(window.TopObject, false);
		if (tutorialState == TUTORIAL_STATE.EQUIPPED)
		{
			window.CreateTutorialGuideFinger(tutorialState);
		}
	}

	/// <summary>
	/// Reloads the equipment, bag and unique infos from the server and refreshes the bars.
	/// </summary>
	public IEnumerator Init()
	{
		yield return Mane.UpdateInfoRequiredEquipAvatarSet();
		BuildEquipItemDic();
		UpdatePartsBars();
	}

	/// <summary>
	/// After an equip or remove: reloads everything, saves it as the current set and shows the
	/// part's list again.
	/// </summary>
	public IEnumerator PartReInitialize(EquipListResponsePacket.EquipParts parts)
	{
		isBusy = true;
		CommonUtilBase.CreateConnectDialog();
		yield return Init();
		// The equipment read again is the current set's.
		yield return Mane.Save();
		CommonUtilBase.DeleteConnectDialog();
		currentParts = parts;
		selectWindow.SetDispEquipKind(parts, equipItemDic[parts]);
		if (tutorialState == TUTORIAL_STATE.RECOMMEND)
		{
			tutorialState = TUTORIAL_STATE.EQUIPPED;
			window.CreateTutorialGuideFinger(tutorialState);
		}
		SetFocusPrevSelectWindow();
		isBusy = false;
	}

	/// <summary>
	/// Back to the part's item list: the confirmation is hidden.
	/// </summary>
	public void SwitchEquipSelect()
	{
		conformWindow.gameObject.SetActive(false);
		selectWindow.gameObject.SetActive(true);
		AllowClick = true;
	}

	/// <summary>
	/// Shows the confirmation again, over the list, with the window's clicks blocked.
	/// </summary>
	public void SwitchEquipChange()
	{
		AllowClick = false;
		selectWindow.gameObject.SetActive(false);
		conformWindow.gameObject.SetActive(true);
		UIFocusableComponent.CreateAndSetFocus(conformWindow.GetFocusObjList(), UIFocusableComponent.OperationMode.NORMAL, conformWindow.gameObject);
	}

	public void SetFocusPrevSelectWindow()
	{
		UIFocusableComponent focus = UIFocusableComponent.CreateAndSetFocus(selectWindow.GetFocusObjList(), UIFocusableComponent.OperationMode.VERTICAL, selectWindow.gameObject);
		if (selectWindow.TopObject != null)
		{
			focus.SelectObject(selectWindow.TopObject, false);
		}
	}

	/// <summary>
	/// Replaces the bag entry with the same unique number in the part lists and the shown list.
	/// </summary>
	public void UpdateItemInfo(InventoryListResponsePacket.Bag bag)
	{
		foreach (List<InventoryListResponsePacket.Bag> list in equipItemDic.Values)
		{
			int index = list.FindIndex(_bag => _bag.itemUniqueNo == bag.itemUniqueNo);
			if (index >= 0)
			{
				list[index] = bag;
			}
		}
		selectWindow.UpdateBagItemInfo(bag);
	}

	public void ResourcesDestroy()
	{
		if (selectWindow != null) { Destroy(selectWindow.gameObject); }
		if (conformWindow != null) { Destroy(conformWindow.gameObject); }
		selectWindow = null;
		conformWindow = null;
	}

	/// <summary>
	/// The parts an item is worn on, by kind and sub kind as ItemBagUIManager.EquipPartsCheck
	/// reads them: weapons in the right hand, and armour sub kind 1 head, 2 top, 3 under,
	/// 4 accessory (every accessory part), 42 jewel, 52 shield (left hand). Empty for items that
	/// are not equipment.
	/// </summary>
	public static EquipListResponsePacket.EquipParts[] GetEquipParts(ItemElement item)
	{
		if (item == null)
		{
			return new EquipListResponsePacket.EquipParts[0];
		}
		if (item.itemKind == (int)ItemElementBase.NewItemKind.WEAPON)
		{
			return new EquipListResponsePacket.EquipParts[] { EquipListResponsePacket.EquipParts.RIGHT };
		}
		if (item.itemKind != (int)ItemElementBase.NewItemKind.ARMOR)
		{
			return new EquipListResponsePacket.EquipParts[0];
		}
		switch (item.itemsubKind)
		{
		case 1:
			return new EquipListResponsePacket.EquipParts[] { EquipListResponsePacket.EquipParts.HEAD };
		case 2:
			return new EquipListResponsePacket.EquipParts[] { EquipListResponsePacket.EquipParts.TOP };
		case 3:
			return new EquipListResponsePacket.EquipParts[] { EquipListResponsePacket.EquipParts.UNDER };
		case 42:
			return new EquipListResponsePacket.EquipParts[] { EquipListResponsePacket.EquipParts.JUEL };
		case 52:
			return new EquipListResponsePacket.EquipParts[] { EquipListResponsePacket.EquipParts.LEFT };
		default:
			return new EquipListResponsePacket.EquipParts[] {
				EquipListResponsePacket.EquipParts.ACCESSARY1, EquipListResponsePacket.EquipParts.ACCESSARY2,
				EquipListResponsePacket.EquipParts.ACCESSARY3, EquipListResponsePacket.EquipParts.ACCESSARY4 };
		}
	}

	void BuildEquipItemDic()
	{
		equipItemDic.Clear();
		for (int i = 0; i < (int)EquipListResponsePacket.EquipParts.MAX; i++)
		{
			equipItemDic[(EquipListResponsePacket.EquipParts)i] = new List<InventoryListResponsePacket.Bag>();
		}
		foreach (InventoryListResponsePacket.Bag bag in Mane.BagItemList)
		{
			ItemElement item = bag.itemElement ?? GlobalResources.GLOBAL_RESOURCES.itemData.find(bag.itemNo);
			foreach (EquipListResponsePacket.EquipParts parts in GetEquipParts(item))
			{
				equipItemDic[parts].Add(bag);
			}
		}
	}

	/// <summary>
	/// One bar a part: the worn item with its unique info, or the empty bar. Accessory parts past
	/// the accessory capacity are shown locked.
	/// </summary>
	void UpdatePartsBars()
	{
		if (window == null || Mane.EquipListRes == null)
		{
			return;
		}
		if (partsBars.Count == 0)
		{
			window.PartsBarPanel.CreateAndSetBar<EquipPartsBar>(
				(bar, i) => { bar.Init(PARTS_BAR_NAME, (EquipListResponsePacket.EquipParts)i); },
				list => { partsBars = list; },
				(int)EquipListResponsePacket.EquipParts.MAX,
				PARTS_BAR_PATH);
		}
		long[] equipList = Mane.EquipListRes.inEquipItemList;
		foreach (EquipPartsBar bar in partsBars)
		{
			int index = (int)bar.m_PartsName;
			int accessoryNo = AccessoryNumber(bar.m_PartsName);
			bar.IsExtension = accessoryNo == 0 || accessoryNo <= Mane.EquipListRes.equipAccessoryCapacity;
			long uid = index < equipList.Length ? equipList[index] : 0L;
			int bagIndex = uid == 0L ? -1 : Mane.BagItemList.FindIndex(_bag => _bag.itemUniqueNo == uid);
			if (bagIndex < 0)
			{
				bar.SetInfo(StringTable.GetStringTable(StringTable.TableData.NONE_EQUIP), string.Empty);
				bar.DefaultBar(string.Empty);
			}
			else
			{
				InventoryListResponsePacket.Bag bag = Mane.BagItemList[bagIndex];
				ItemElement item = GlobalResources.GLOBAL_RESOURCES.itemData.find(bag.itemNo);
				bar.SetItem(bag, item, Mane.GetItemSpecialBuffRemainingTime(uid));
				if (item.isWeapon && Mane.WeaponUniqueInfoDic.ContainsKey(uid))
				{
					bar.GetWeaponInfo(Mane.WeaponUniqueInfoDic[uid], Mane.BuffInfos);
				}
				else if (item.isArmor && Mane.ClothUniqueInfoDic.ContainsKey(uid))
				{
					bar.GetArmorInfo(Mane.ClothUniqueInfoDic[uid], Mane.BuffInfos);
				}
				else
				{
					bar.SetInfo(item.jpName, string.Empty);
				}
			}
			if (bar.IsExtension)
			{
				bar.ChangeNormal();
			}
			else
			{
				bar.ChangeNotExtend(StringTable.GetStringTable(StringTable.TableData.COMMON_EQUIPMENT_NONE));
				bar.ChangeDark();
			}
			bar.SetSelect(bar.m_PartsName == currentParts && selectWindow != null && selectWindow.gameObject.activeSelf);
		}
	}

	public static bool IsAccessoryParts(EquipListResponsePacket.EquipParts parts)
	{
		return AccessoryNumber(parts) > 0;
	}

	/// <summary>
	/// 1 to 4 for the accessory parts, 0 for the others.
	/// </summary>
	static int AccessoryNumber(EquipListResponsePacket.EquipParts parts)
	{
		switch (parts)
		{
		case EquipListResponsePacket.EquipParts.ACCESSARY1: return 1;
		case EquipListResponsePacket.EquipParts.ACCESSARY2: return 2;
		case EquipListResponsePacket.EquipParts.ACCESSARY3: return 3;
		case EquipListResponsePacket.EquipParts.ACCESSARY4: return 4;
		default: return 0;
		}
	}

	/// <summary>
	/// A part bar was tapped: its items are listed.
	/// </summary>
	void ClickParts(GameObject obj)
	{
		EquipPartsBar bar = obj.GetComponent<EquipPartsBar>();
		if (bar == null || isBusy)
		{
			return;
		}
		currentParts = bar.m_PartsName;
		foreach (EquipPartsBar other in partsBars)
		{
			other.SetSelect(other == bar);
		}
		conformWindow.gameObject.SetActive(false);
		selectWindow.gameObject.SetActive(true);
		selectWindow.SetDispEquipKind(currentParts, equipItemDic[currentParts]);
		StartCoroutine(selectWindow.Initialize());
		SetFocusPrevSelectWindow();
	}

	/// <summary>
	/// An item of the list was tapped: the worn item is offered for removal, another for
	/// equipping; the empty bar removes what the part wears.
	/// </summary>
	void ClickEquipBar(ItemBarBase bar, EquipListResponsePacket.EquipParts parts)
	{
		long worn = Mane.EquipListRes.inEquipItemList[(int)parts];
		InventoryListResponsePacket.Bag bag;
		EquipChangeConformWindow.ChangeKind kind;
		if (bar.IsNoneBar)
		{
			int index = worn == 0L ? -1 : Mane.BagItemList.FindIndex(_bag => _bag.itemUniqueNo == worn);
			if (index < 0)
			{
				return;
			}
			bag = Mane.BagItemList[index];
			kind = EquipChangeConformWindow.ChangeKind.Remove;
		}
		else
		{
			bag = bar.ItemInfo;
			kind = bag.itemUniqueNo == worn ? EquipChangeConformWindow.ChangeKind.Remove : EquipChangeConformWindow.ChangeKind.Equip;
		}
		OpenConform(bag, parts, kind);
	}

	void OpenConform(InventoryListResponsePacket.Bag bag, EquipListResponsePacket.EquipParts parts, EquipChangeConformWindow.ChangeKind kind)
	{
		SwitchEquipChange();
		long worn = Mane.EquipListRes.inEquipItemList[(int)parts];
		int wornIndex = (worn == 0L || kind == EquipChangeConformWindow.ChangeKind.Remove) ? -1 : Mane.BagItemList.FindIndex(_bag => _bag.itemUniqueNo == worn);
		conformWindow.SetCompareItem(wornIndex < 0 ? 0 : Mane.BagItemList[wornIndex].itemNo);
		conformWindow.SetPartsName(parts);
		conformWindow.SetItem(bag);
		conformWindow.SetKind(kind);
		conformWindow.Init();
	}

	/// <summary>
	/// Recommends the item of the shown part with the highest rank that the character's level
	/// allows, and offers it for equipping.
	/// </summary>
	void ClickRecommend()
	{
		int baseLv = Mane.CharaStatus != null ? Mane.CharaStatus.inBaseLv : int.MaxValue;
		long worn = Mane.EquipListRes.inEquipItemList[(int)currentParts];
		InventoryListResponsePacket.Bag? best = null;
		foreach (InventoryListResponsePacket.Bag bag in equipItemDic[currentParts])
		{
			ItemElement item = GlobalResources.GLOBAL_RESOURCES.itemData.find(bag.itemNo);
			if (item == null || item.equipLv > baseLv || bag.itemUniqueNo == worn)
			{
				continue;
			}
			if (best == null || GlobalResources.GLOBAL_RESOURCES.itemData.find(best.Value.itemNo).itemLv < item.itemLv)
			{
				best = bag;
			}
		}
		if (best != null)
		{
			OpenConform(best.Value, currentParts, EquipChangeConformWindow.ChangeKind.Equip);
		}
	}

	IEnumerator ChangeEquipSet()
	{
		isBusy = true;
		DisableWindow();
		CommonUtilBase.CreateConnectDialog();
		yield return Mane.ChangeEquipList();
		yield return Init();
		CommonUtilBase.DeleteConnectDialog();
		OnChangeUiCategory();
		isBusy = false;
	}

	void Close()
	{
		if (isBusy)
		{
			return;
		}
		if (tutorialState == TUTORIAL_STATE.EQUIPPED)
		{
			tutorialState = TUTORIAL_STATE.CLOSE;
			window.CreateTutorialGuideFinger(tutorialState);
		}
		AllowClick = false;
		OnClose();
	}
}
