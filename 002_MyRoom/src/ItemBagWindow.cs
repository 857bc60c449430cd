using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The bag: the character's items, ten a page, by category, with ItemDetailWindow beside it for
/// the selected item. In a slot mode (ChangeWindowMode) it lists only the equipment a slot item
/// can be used on.
/// </summary>
public class ItemBagWindow : UiPanelControl
{
	const string SELECT_METHOD_NAME = "OnSelected";
	const int MAX_BAR_COUNT = 10;

	[SerializeField] UILabel m_TitleLabel;
	[SerializeField] UILabel m_CategoryButtonLabel;
	[SerializeField] UILabel m_CloseButtonLabel;
	[SerializeField] UILabel m_WeightLabel;
	[SerializeField] UILabel m_PageLabel;
	[SerializeField] UIGrid m_BarGrid;

	readonly string[] m_CategoryNames = { StringTable.GetStringTable(StringTable.TableData.ITEM_BAG_CATEGORY_TEXT00), StringTable.GetStringTable(StringTable.TableData.ITEM_BAG_CATEGORY_TEXT01), StringTable.GetStringTable(StringTable.TableData.ITEM_BAG_CATEGORY_TEXT02), StringTable.GetStringTable(StringTable.TableData.ITEM_BAG_CATEGORY_TEXT03), StringTable.GetStringTable(StringTable.TableData.ITEM_BAG_CATEGORY_TEXT04), StringTable.GetStringTable(StringTable.TableData.ITEM_BAG_CATEGORY_TEXT05), StringTable.GetStringTable(StringTable.TableData.ITEM_BAG_CATEGORY_TEXT06) };

	GameObject m_BarPrefab;
	List<ItemInfoBar> m_BarList = new List<ItemInfoBar>();

	/// <summary>
	/// Index 0 holds every item; 1 to 6 the categories, as ItemBagUIManager.ItemCategory orders
	/// them up to Collect.
	/// </summary>
	List<List<InventoryListResponsePacket.Bag>> m_ItemInfoList = new List<List<InventoryListResponsePacket.Bag>>();

	/// <summary>
	/// Targets of the slot item in a slot mode.
	/// </summary>
	List<InventoryListResponsePacket.Bag> m_SlotTargetList = new List<InventoryListResponsePacket.Bag>();

	CompactDictionary<long, CommonUtilBase.WeaponUniqueInfos> m_WeaponUniqueInfoList = new CompactDictionary<long, CommonUtilBase.WeaponUniqueInfos>();
	CompactDictionary<long, CommonUtilBase.ClothUniqueInfos> m_ClothUniqueInfoList = new CompactDictionary<long, CommonUtilBase.ClothUniqueInfos>();

	EquipListResponsePacket m_EQListPacket = new EquipListResponsePacket();

	int m_CategoryIndex;
	int m_PageMax = 1;
	int m_NumPage = 1;
	bool m_IsLoading;
	ItemDetailWindow.ItemDetailWindowMode m_WindowMode = ItemDetailWindow.ItemDetailWindowMode.Normal;
	InventoryListResponsePacket.Bag? m_SelectBag;

	ItemDetailWindow m_DetailWindow;
	Action<GameConstants.WindowResult> m_Result;
	UIFocusableComponent m_FocusCom;

	public static ItemBagWindow Create(Action<GameConstants.WindowResult> result)
	{
		ItemBagWindow window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ItemBag/ItemBagWindow").GetComponent<ItemBagWindow>();
		window.m_Result = result;
		return window;
	}

	/// <summary>
	/// The last equipment list read by Init.
	/// </summary>
	public EquipListResponsePacket EQListPacket
	{
		get { return m_EQListPacket; }
	}

	/// <summary>
	/// False while the bag is loading or the detail window is busy with an action.
	/// </summary>
	public bool IsUseClick
	{
		get { return !m_IsLoading && (m_DetailWindow == null || !m_DetailWindow.isUseClick); }
	}

	public CommonUtilBase.WeaponUniqueInfos GetWeaponUniqueInfo(long uid)
	{
		return m_WeaponUniqueInfoList[uid];
	}

	public CommonUtilBase.ClothUniqueInfos GetClothUniqueInfo(long uid)
	{
		return m_ClothUniqueInfoList[uid];
	}

	/// <summary>
	/// Forgets the unique info of bag, so the next Init asks the server for it again.
	/// </summary>
	public void DeleteUniqueInfo(ref InventoryListResponsePacket.Bag bag)
	{
		m_WeaponUniqueInfoList.Remove(bag.itemUniqueNo);
		m_ClothUniqueInfoList.Remove(bag.itemUniqueNo);
	}

	/// <summary>
	/// Every item in the bag.
	/// </summary>
	public InventoryListResponsePacket.Bag[] GetItemBagInfos()
	{
		return m_ItemInfoList[0].ToArray();
	}

	/// <summary>
	/// The weapon worn in the weapon slot, or null.
	/// </summary>
	public InventoryListResponsePacket.Bag? GetEquipWeaponInfo()
	{
		return FindBag(EquipUid(EquipSite.Weapon));
	}

	/// <summary>
	/// The item worn on site, or null.
	/// </summary>
	public InventoryListResponsePacket.Bag? GetEquipArmorInfo(EquipSite site)
	{
		return FindBag(EquipUid(site));
	}

	/// <summary>
	/// True when uid is worn in any equipment slot.
	/// </summary>
	public bool IsWeaponEquip(long uid)
	{
		return uid != 0L && Array.IndexOf(m_EQListPacket.inEquipItemList, uid) >= 0;
	}

	/// <summary>
	/// True when uid is worn, as equipment or as avatar.
	/// </summary>
	public bool IsAvatarEquip(long uid)
	{
		return IsWeaponEquip(uid) || (uid != 0L && Array.IndexOf(m_EQListPacket.avatarItemList, uid) >= 0);
	}

	/// <summary>
	/// True when site is filled; AVATAR means any avatar slot.
	/// </summary>
	public bool IsEquipParts(EquipSite site)
	{
		if (site == EquipSite.AVATAR)
		{
			return Array.FindIndex(m_EQListPacket.avatarItemList, uid => uid != 0L) >= 0;
		}
		return EquipUid(site) != 0L;
	}

	/// <summary>
	/// Equipment an element item of elementType can be used on: weapons, and armour when
	/// includeArmor, whose element is already elementType, or none when allowNoElement.
	/// </summary>
	public void GetElementWeapons(ElementType elementType, bool allowNoElement, bool includeArmor, Action<InventoryListResponsePacket.Bag[], CommonUtilBase.WeaponUniqueInfos[], CommonUtilBase.ClothUniqueInfos[]> dst)
	{
		List<InventoryListResponsePacket.Bag> bags = new List<InventoryListResponsePacket.Bag>();
		List<CommonUtilBase.WeaponUniqueInfos> weapons = new List<CommonUtilBase.WeaponUniqueInfos>();
		List<CommonUtilBase.ClothUniqueInfos> cloths = new List<CommonUtilBase.ClothUniqueInfos>();
		foreach (InventoryListResponsePacket.Bag bag in m_ItemInfoList[0])
		{
			CommonUtilBase.WeaponUniqueInfos weapon;
			CommonUtilBase.ClothUniqueInfos cloth;
			if (m_WeaponUniqueInfoList.TryGetValue(bag.itemUniqueNo, out weapon) && IsElementTarget(weapon.elementType, elementType, allowNoElement))
			{
				bags.Add(bag);
				weapons.Add(weapon);
			}
			else if (includeArmor && m_ClothUniqueInfoList.TryGetValue(bag.itemUniqueNo, out cloth) && IsElementTarget(cloth.elementType, elementType, allowNoElement))
			{
				bags.Add(bag);
				cloths.Add(cloth);
			}
		}
		dst(bags.ToArray(), weapons.ToArray(), cloths.ToArray());
	}

	static bool IsElementTarget(ElementType current, ElementType elementType, bool allowNoElement)
	{
		if (current == ElementType.None)
		{
			return allowNoElement;
		}
		return (int)current % 10 == (int)elementType % 10;
	}

	/// <summary>
	/// Normal lists the bag again. A slot mode lists the equipment the slot item itemNo can be
	/// used on (a free open slot to attach, an attached item to detach, a locked slot to unlock)
	/// and returns false, staying in the mode it was in, when there is none.
	/// </summary>
	public bool ChangeWindowMode(ItemDetailWindow.ItemDetailWindowMode mode, int itemNo)
	{
		if (mode == ItemDetailWindow.ItemDetailWindowMode.Normal)
		{
			m_WindowMode = mode;
			m_SelectBag = null;
			m_NumPage = 1;
			CreateExec(m_ItemInfoList[m_CategoryIndex]);
			return true;
		}
		List<InventoryListResponsePacket.Bag> targets = new List<InventoryListResponsePacket.Bag>();
		foreach (InventoryListResponsePacket.Bag bag in m_ItemInfoList[0])
		{
			int slotCap;
			int slotCnt;
			int[] slotItems;
			if (!GetSlotInfo(bag.itemUniqueNo, out slotCap, out slotCnt, out slotItems))
			{
				continue;
			}
			if (IsSlotTarget(mode, slotCap, slotCnt, slotItems))
			{
				targets.Add(bag);
			}
		}
		if (targets.Count == 0)
		{
			return false;
		}
		m_WindowMode = mode;
		m_SlotTargetList = targets;
		m_SelectBag = null;
		m_NumPage = 1;
		CreateExec(m_SlotTargetList);
		if (m_DetailWindow != null)
		{
			m_DetailWindow.ChangeWindowMode(mode);
		}
		return true;
	}

	/// <summary>
	/// slotCnt slots are open of slotCap; slotItems holds the attached item numbers, 0 or less
	/// for an empty slot.
	/// </summary>
	public static bool IsSlotTarget(ItemDetailWindow.ItemDetailWindowMode mode, int slotCap, int slotCnt, int[] slotItems)
	{
		int attached = 0;
		if (slotItems != null)
		{
			for (int i = 0; i < slotItems.Length && i < slotCnt; i++)
			{
				if (slotItems[i] > 0)
				{
					attached++;
				}
			}
		}
		switch (mode)
		{
		case ItemDetailWindow.ItemDetailWindowMode.SlotAttachItem:
			return attached < slotCnt;
		case ItemDetailWindow.ItemDetailWindowMode.SlotDetachItem:
			return attached > 0;
		case ItemDetailWindow.ItemDetailWindowMode.SlotUnLockItem:
			return slotCnt < slotCap;
		default:
			return false;
		}
	}

	bool GetSlotInfo(long uid, out int slotCap, out int slotCnt, out int[] slotItems)
	{
		CommonUtilBase.WeaponUniqueInfos weapon;
		CommonUtilBase.ClothUniqueInfos cloth;
		if (m_WeaponUniqueInfoList.TryGetValue(uid, out weapon) && weapon.wepPacket != null)
		{
			slotCap = weapon.wepPacket.slot_cap;
			slotCnt = weapon.wepPacket.slot_cnt;
			slotItems = weapon.wepPacket.slot_item_no;
			return true;
		}
		if (m_ClothUniqueInfoList.TryGetValue(uid, out cloth) && cloth.clothPacket != null)
		{
			slotCap = cloth.clothPacket.slot_cap;
			slotCnt = cloth.clothPacket.slot_cnt;
			slotItems = cloth.clothPacket.slot_item_no;
			return true;
		}
		slotCap = 0;
		slotCnt = 0;
		slotItems = null;
		return false;
	}

	/// <summary>
	/// Selects the first item shown.
	/// </summary>
	public void SelectFrontBar()
	{
		List<InventoryListResponsePacket.Bag> items = CurrentItems();
		int index = (m_NumPage - 1) * MAX_BAR_COUNT;
		if (index < items.Count)
		{
			OnSelected(items[index]);
		}
	}

	protected override void Awake()
	{
		base.Awake();
		m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.ITEM_BAG_TITLE);
		m_CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_BACK);
		m_CategoryButtonLabel.text = m_CategoryNames[0];
		for (int i = 0; i < m_CategoryNames.Length; i++)
		{
			m_ItemInfoList.Add(new List<InventoryListResponsePacket.Bag>());
		}
		m_BarPrefab = (GameObject)Resources.Load("Prefabs/UI/Window/PreUi/ItemInfoBar");
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, gameObject);
		m_DetailWindow = ItemDetailWindow.Create(this);
	}

	IEnumerator Start()
	{
		yield return Init();
	}

	/// <summary>
	/// Reloads the equipment list, the bag and the unique infos not yet known, and shows the
	/// current category (or slot targets) again.
	/// </summary>
	public IEnumerator Init()
	{
		m_IsLoading = true;
		CommonUtilBase.CreateConnectDialog();
		yield return NetManager.inst.ExchangePacket<EquipListResponsePacket>(obj => m_EQListPacket = obj, new EquipListRequestPacket());
		InventoryListResponsePacket.Bag[] bags = new InventoryListResponsePacket.Bag[0];
		yield return CommonApi.GetInventoryItemListStart(obj => bags = obj.inBag);
		if (ItemBagUIManager.m_inst != null)
		{
			yield return ItemBagUIManager.m_inst.BuffUpdate();
			yield return ItemBagUIManager.m_inst.UpdateItemSpecialBuff();
		}

		foreach (List<InventoryListResponsePacket.Bag> list in m_ItemInfoList)
		{
			list.Clear();
		}
		int totalWeight = 0;
		int waiting = 0;
		foreach (InventoryListResponsePacket.Bag bag in bags)
		{
			ItemElement element = GlobalResources.GLOBAL_RESOURCES.itemData.find(bag.itemNo);
			if (element == null)
			{
				continue;
			}
			totalWeight += element.weight * bag.itemCount;
			m_ItemInfoList[0].Add(bag);
			int category = CategoryOf(element.itemKind);
			if (category > 0)
			{
				m_ItemInfoList[category].Add(bag);
			}
			if (element.itemKind == (int)ItemElementBase.NewItemKind.WEAPON && !m_WeaponUniqueInfoList.ContainsKey(bag.itemUniqueNo))
			{
				waiting++;
				StartCoroutine(CommonUtil.GetWeaponUniqueInfo(bag, weapon => { m_WeaponUniqueInfoList[weapon.BagItem.itemUniqueNo] = weapon; waiting--; }));
			}
			else if (element.itemKind == (int)ItemElementBase.NewItemKind.ARMOR && !m_ClothUniqueInfoList.ContainsKey(bag.itemUniqueNo))
			{
				waiting++;
				StartCoroutine(CommonUtil.GetClothUniqueInfo(bag.itemUniqueNo, (uid, packet) => CommonUtil.GetClothUniqueInfo(bag, packet, cloth => { m_ClothUniqueInfoList[cloth.BagItem.itemUniqueNo] = cloth; waiting--; })));
			}
		}
		while (waiting > 0)
		{
			yield return null;
		}
		if (ItemBagUIManager.m_inst != null)
		{
			ItemBagUIManager.m_inst.SerBagInfo(totalWeight, bags.Length, PlayerController.inst.playerStatus.itemCapacity);
		}
		m_WeightLabel.text = totalWeight + "/" + PlayerController.inst.playerStatus.maxWeight;

		m_SelectBag = null;
		if (m_WindowMode == ItemDetailWindow.ItemDetailWindowMode.Normal)
		{
			CreateExec(m_ItemInfoList[m_CategoryIndex]);
		}
		else
		{
			m_SlotTargetList.RemoveAll(target => m_ItemInfoList[0].FindIndex(bag => bag.itemUniqueNo == target.itemUniqueNo) < 0);
			CreateExec(m_SlotTargetList);
		}
		CommonUtilBase.DeleteConnectDialog();
		m_IsLoading = false;
	}

	/// <summary>
	/// The list index of an item kind: use 1, weapon 2, armour 3, avatar weapon 4, avatar armour
	/// 5, collect 6; 0 (only under All) for the others.
	/// </summary>
	public static int CategoryOf(int itemKind)
	{
		switch ((ItemElementBase.NewItemKind)itemKind)
		{
		case ItemElementBase.NewItemKind.USE: return 1;
		case ItemElementBase.NewItemKind.WEAPON: return 2;
		case ItemElementBase.NewItemKind.ARMOR: return 3;
		case ItemElementBase.NewItemKind.AVA_WEAPON: return 4;
		case ItemElementBase.NewItemKind.AVA_ARMOR: return 5;
		case ItemElementBase.NewItemKind.COLLECT: return 6;
		default: return 0;
		}
	}

	List<InventoryListResponsePacket.Bag> CurrentItems()
	{
		return m_WindowMode == ItemDetailWindow.ItemDetailWindowMode.Normal ? m_ItemInfoList[m_CategoryIndex] : m_SlotTargetList;
	}

	long EquipUid(EquipSite site)
	{
		int index = (int)site;
		return index < m_EQListPacket.inEquipItemList.Length ? m_EQListPacket.inEquipItemList[index] : 0L;
	}

	InventoryListResponsePacket.Bag? FindBag(long uid)
	{
		if (uid == 0L)
		{
			return null;
		}
		int index = m_ItemInfoList[0].FindIndex(bag => bag.itemUniqueNo == uid);
		return index < 0 ? (InventoryListResponsePacket.Bag?)null : m_ItemInfoList[0][index];
	}

	/// <summary>
	/// Draws the page of items, marks what is worn, and selects the first bar when nothing is
	/// selected. 25 items make 3 pages; none make one page with an empty bar.
	/// </summary>
	void CreateExec(List<InventoryListResponsePacket.Bag> items)
	{
		foreach (ItemInfoBar old in m_BarList)
		{
			DestroyImmediate(old.gameObject);
		}
		m_BarList.Clear();

		m_PageMax = Mathf.Max(1, (items.Count + MAX_BAR_COUNT - 1) / MAX_BAR_COUNT);
		m_NumPage = Mathf.Clamp(m_NumPage, 1, m_PageMax);
		int start = (m_NumPage - 1) * MAX_BAR_COUNT;
		int end = Mathf.Min(items.Count, start + MAX_BAR_COUNT);
		for (int i = start; i < end; i++)
		{
			InventoryListResponsePacket.Bag bag = items[i];
			GameObject obj = CommonApiBase.CreatePreUI(m_BarPrefab, m_BarGrid.transform);
			if (obj == null)
			{
				continue;
			}
			ItemInfoBar bar = obj.GetComponent<ItemInfoBar>();
			ItemElement element = GlobalResources.GLOBAL_RESOURCES.itemData.find(bag.itemNo);
			bar.SetBag(bag);
			bar.SetEventReceiver(gameObject, SELECT_METHOD_NAME);
			if (m_WeaponUniqueInfoList.ContainsKey(bag.itemUniqueNo))
			{
				bar.SetWeaponInfo(m_WeaponUniqueInfoList[bag.itemUniqueNo]);
			}
			else if (m_ClothUniqueInfoList.ContainsKey(bag.itemUniqueNo))
			{
				bar.SetArmorInfo(m_ClothUniqueInfoList[bag.itemUniqueNo]);
			}
			else
			{
				bar.SetLabel(element.JpNameWithColor, string.Empty);
			}
			bar.SetEquipMark(IsAvatarEquip(bag.itemUniqueNo), StringTable.GetStringTable(StringTable.TableData.ITEM_BAG_EQUIPPED), new Color32(255, 0, 0, 255), new Color32(0, 0, 0, 255));
			m_BarList.Add(bar);
		}
		if (m_BarList.Count == 0)
		{
			ItemInfoBar emptyBar = CommonApiBase.CreatePreUI(m_BarPrefab, m_BarGrid.transform).GetComponent<ItemInfoBar>();
			emptyBar.SetOffMode();
			m_BarList.Add(emptyBar);
		}
		m_BarGrid.Reposition();
		m_PageLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_PAGE) + m_NumPage + "/" + m_PageMax;
		m_FocusCom.SetParts(GetFocusObjList(), false);

		if (m_SelectBag.HasValue && FindBag(m_SelectBag.Value.itemUniqueNo).HasValue)
		{
			OnSelected(FindBag(m_SelectBag.Value.itemUniqueNo).Value);
		}
		else if (start < end)
		{
			OnSelected(items[start]);
		}
		else if (m_DetailWindow != null)
		{
			m_DetailWindow.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// A bar was tapped (sent by ItemInfoBar): the item goes to the detail window.
	/// </summary>
	void OnSelected(InventoryListResponsePacket.Bag bag)
	{
		m_SelectBag = bag;
		foreach (ItemInfoBar bar in m_BarList)
		{
			bar.BackColorCheck(bag.itemUniqueNo);
		}
		if (m_DetailWindow != null)
		{
			m_DetailWindow.gameObject.SetActive(true);
			m_DetailWindow.SetInfo(bag);
		}
	}

	void PageUpdate(int page)
	{
		if (m_PageMax <= 1)
		{
			return;
		}
		m_NumPage = page < 1 ? m_PageMax : (page > m_PageMax ? 1 : page);
		m_SelectBag = null;
		CreateExec(CurrentItems());
	}

	public override void OnChildClick(GameObject component)
	{
		if (m_IsLoading)
		{
			return;
		}
		switch (component.name)
		{
		case "CloseButton":
			Close();
			break;
		case "NextPageButton":
			PageUpdate(m_NumPage + 1);
			break;
		case "BackPageButton":
			PageUpdate(m_NumPage - 1);
			break;
		case "CategoryButton":
			if (m_WindowMode == ItemDetailWindow.ItemDetailWindowMode.Normal)
			{
				m_CategoryIndex = (m_CategoryIndex + 1) % m_CategoryNames.Length;
				m_CategoryButtonLabel.text = m_CategoryNames[m_CategoryIndex];
				m_NumPage = 1;
				m_SelectBag = null;
				CreateExec(m_ItemInfoList[m_CategoryIndex]);
			}
			break;
		}
	}

	/// <summary>
	/// In a slot mode the back key returns to the bag; otherwise it closes.
	/// </summary>
	public override void OnBackKey()
	{
		if (m_IsLoading)
		{
			return;
		}
		if (m_WindowMode != ItemDetailWindow.ItemDetailWindowMode.Normal)
		{
			ChangeWindowMode(ItemDetailWindow.ItemDetailWindowMode.Normal, 0);
			if (m_DetailWindow != null)
			{
				m_DetailWindow.ChangeWindowMode(ItemDetailWindow.ItemDetailWindowMode.Normal);
			}
			return;
		}
		Close();
	}

	void Close()
	{
		if (m_DetailWindow != null)
		{
			Destroy(m_DetailWindow.gameObject);
		}
		if (m_Result != null)
		{
			m_Result(GameConstants.WindowResult.Close);
		}
		Destroy(gameObject);
	}

	List<GameObject> GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();
		list.Add(m_CategoryButtonLabel.transform.parent.gameObject);
		foreach (ItemInfoBar bar in m_BarList)
		{
			list.Add(bar.gameObject);
		}
		list.Add(m_CloseButtonLabel.transform.parent.gameObject);
		return list;
	}
}
