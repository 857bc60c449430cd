/*
 * Runs a single crystal-case UI object that, once created, loads its data from the server and then
 * switches among three sub-menus. CreateNPC or CreateMainMenu replaces any live instance and sets
 * the mode, NPC number and first state. Start then runs Init, which does these steps in order: an
 * unlock check, the case list, the bag and warehouse cost lists, the add-status, character stats
 * and item statuses. Init then creates the sub-menus and calls ChangeState. The sub-menus read the
 * cached lists through array copies. The ReInit states rerun Init without the unlock check and
 * resume at the state stored in m_initAfterState.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ElementCaseManager : MonoBehaviour
{
	public static int DISP_MAX = 5;

	/// <summary>
	/// The one live instance. The factories set it, and OnDestroy clears it only while it still
	/// points at the object being destroyed.
	/// </summary>
	public static ElementCaseManager inst;

	private ElementCaseSelectMenu m_ElementCaseSelectMenu;

	private ElementCaseItemSelectMenu m_ElementCaseItemSelectMenu;

	private ElementCaseItemRestoreMenu m_ElementCaseItemRestoreMenu;

	/// <summary>
	/// Cost candidates from the bag, rebuilt by GetCostItemList on every Init; each entry's Index
	/// is its 1-based position among the items kept.
	/// </summary>
	private List<CostItemInfo> m_bagCostItemList = new List<CostItemInfo>();

	private List<CostItemInfo> m_warehouseCostItemList = new List<CostItemInfo>();

	/// <summary>
	/// Items currently in the case, rebuilt by GetElementCaseItemList, with 1-based Index values
	/// counting only items whose ItemElement was found.
	/// </summary>
	private List<ElementItemInfo> m_elementItemList = new List<ElementItemInfo>();

	/// <summary>
	/// Capacity reported by the case listing request; it is stored as given and never compared with
	/// the list length here.
	/// </summary>
	private int m_elementItemListCapacity;

	private ChrStatResponsePacket m_chrStatPacket;

	private GetItemStatusInfoListResponse m_itemStatusListPacket;

	private ElementCaseGetAddStatusResponse m_addStatusPacket;

	private CreateMode m_createMode;

	/// <summary>
	/// State that Init's completion callback enters. The factories set it, and so do the ReInit
	/// branches of ChangeState.
	/// </summary>
	private State m_initAfterState;

	private int m_npcNo;

	private ElementItemInfo m_selectElementItem;

	private Action<bool> m_Result;

	/// <summary>
	/// Stays true unless the Close state runs, and is passed to m_Result from OnDestroy.
	/// </summary>
	private bool m_return = true;

	/// <summary>
	/// One-shot flags telling the next sub-menu InitInfo call that it follows a data reload;
	/// ChangeState resets each one right after passing it on.
	/// </summary>
	private bool isReInitElement;

	private bool isReInitRestore;

	private InventoryListResponsePacket.Bag m_costBag;

	/// <summary>
	/// Each read builds a new array, so callers cannot change the cached list, but every access
	/// copies it.
	/// </summary>
	public CostItemInfo[] BagCostItemList
	{
		get
		{
			return m_bagCostItemList.ToArray();
		}
	}

	public CostItemInfo[] WareHouseCostItemList
	{
		get
		{
			return m_warehouseCostItemList.ToArray();
		}
	}

	public ElementItemInfo[] ElementItemList
	{
		get
		{
			return m_elementItemList.ToArray();
		}
	}

	public int ElementItemListCapacity
	{
		get
		{
			return m_elementItemListCapacity;
		}
	}

	public ChrStatResponsePacket ChrStatPacket
	{
		get
		{
			return m_chrStatPacket;
		}
	}

	public GetItemStatusInfoListResponse ItemStatusListPacket
	{
		get
		{
			return m_itemStatusListPacket;
		}
	}

	public long CostItemUniqueID
	{
		get
		{
			return m_costBag.itemUniqueNo;
		}
	}

	public ElementItemInfo SelectElementItem
	{
		get
		{
			return m_selectElementItem;
		}
	}

	/// <summary>
	/// Text indexes passed with the NPC number to npcTextData.GetText for the locked and unlocked
	/// messages in ReleaseCheck.
	/// </summary>
	private readonly byte TEXT_LOCK_UI = 3;

	private readonly byte TEXT_UNLOCK_UI = 4;

	/// <summary>
	/// Prefix of the PlayerPrefs key; OpenMessageCheck appends the player number, so each player
	/// has a separate first-open flag.
	/// </summary>
	private readonly string ELEMENTCASE_OPEN_MSG = Module.gxm<string>(2065113812u);

	private bool m_useNewFilterSort;

	public bool IsUseNewFilterSort
	{
		get
		{
			return m_useNewFilterSort;
		}
	}

	/// <summary>
	/// Chosen by the factory. It decides which locked message ReleaseCheck shows and whether Init
	/// hides the main UI and OnDestroy shows it again.
	/// </summary>
	public enum CreateMode
	{
		CretateNpc = 0,
		CretateMain = 1,
	}

	public enum State
	{
		None = 0,
		NpcMain = 1,
		NpcElementCaseInItemSelect = 2,
		ReInitNpcCaseInItemSelect = 3,
		NpcRestoreItemSelect = 4,
		ReInitNpcRestoreItemSelect = 5,
		ReInitNpcMain = 6,
		MainMenuMain = 7,
		ReInitMainMenuMain = 8,
		Close = 9,
	}

	public class ElementCaseItemInfo
	{
		public ItemElement ItemElement { get; set; }

		public InventoryListResponsePacket.Bag? Bag { get; set; }

		public ItemInfoWeaponResponsePacket WeaponInfo { get; set; }

		public ItemInfoClothingResponsePacket ClothInfo { get; set; }

		/// <summary>
		/// True only when all four parts are null; one non-null part makes the entry non-empty.
		/// </summary>
		public bool isEmpty
		{
			get
			{
				if (ItemElement == null)
				{
					if (!Bag.HasValue && WeaponInfo == null)
					{
						return ClothInfo == null;
					}
					return false;
				}
				return false;
			}
		}

		public ElementCaseItemInfo()
		{
			ItemElement = null;
			Bag = null;
			WeaponInfo = null;
			ClothInfo = null;
		}

		public ElementCaseItemInfo(ItemElement itemElement, InventoryListResponsePacket.Bag? Bag, ItemInfoWeaponResponsePacket WeaponInfo, ItemInfoClothingResponsePacket ClothInfo)
		{
			this.ItemElement = itemElement;
			this.Bag = Bag;
			this.WeaponInfo = WeaponInfo;
			this.ClothInfo = ClothInfo;
		}

		/// <summary>
		/// Needs Bag to have a value, because Bag.Value on an empty nullable throws
		/// InvalidOperationException. Weapon details are copied first and cloth details second, so
		/// when both are set the cloth values are the ones left.
		/// </summary>
		public FullItemInfo ToFullItem()
		{
			FullItemInfo fullItemInfo = new FullItemInfo(Bag.Value);
			fullItemInfo.arousal_count = Bag.Value.arousal_count;
			if (WeaponInfo != null)
			{
				fullItemInfo.extend_item_noS = WeaponInfo.slot_item_no;
				fullItemInfo.slot_amount = WeaponInfo.slot_cnt;
				fullItemInfo.slot_capcity = WeaponInfo.slot_cap;
				fullItemInfo.build_lv = WeaponInfo.inUpgradeCount;
				fullItemInfo.build_exp = WeaponInfo.Exp;
				fullItemInfo.element_item_no = WeaponInfo.element_no;
			}
			if (ClothInfo != null)
			{
				fullItemInfo.extend_item_noS = ClothInfo.slot_item_no;
				fullItemInfo.slot_amount = ClothInfo.slot_cnt;
				fullItemInfo.slot_capcity = ClothInfo.slot_cap;
				fullItemInfo.build_lv = ClothInfo.inUpgradeCount;
				fullItemInfo.build_exp = ClothInfo.Exp;
				fullItemInfo.element_item_no = ClothInfo.element_no;
			}
			return fullItemInfo;
		}
	}

	/// <summary>
	/// Cost-side wrapper whose item properties forward to the inner ElementCaseItemInfo, so a
	/// setter here changes that shared object.
	/// </summary>
	public class CostItemInfo
	{
		public ElementCaseItemInfo ElementCaseItemInfo { get; set; }

		public int Index { get; set; }

		public bool isEmpty
		{
			get
			{
				return ElementCaseItemInfo.isEmpty;
			}
		}

		public ItemElement ItemElement
		{
			get
			{
				return ElementCaseItemInfo.ItemElement;
			}
			set
			{
				ElementCaseItemInfo.ItemElement = value;
			}
		}

		public InventoryListResponsePacket.Bag? Bag
		{
			get
			{
				return ElementCaseItemInfo.Bag;
			}
			set
			{
				ElementCaseItemInfo.Bag = value;
			}
		}

		public ItemInfoWeaponResponsePacket WeaponInfo
		{
			get
			{
				return ElementCaseItemInfo.WeaponInfo;
			}
			set
			{
				ElementCaseItemInfo.WeaponInfo = value;
			}
		}

		public ItemInfoClothingResponsePacket ClothInfo
		{
			get
			{
				return ElementCaseItemInfo.ClothInfo;
			}
			set
			{
				ElementCaseItemInfo.ClothInfo = value;
			}
		}

		public CostItemInfo()
		{
			ElementCaseItemInfo = new ElementCaseItemInfo();
			Index = 0;
		}

		public CostItemInfo(int index, ItemElement item, InventoryListResponsePacket.Bag? bag, ItemInfoWeaponResponsePacket wep, ItemInfoClothingResponsePacket cloth)
		{
			ElementCaseItemInfo = new ElementCaseItemInfo(item, bag, wep, cloth);
			Index = index;
		}

		public FullItemInfo ToFullItem()
		{
			return ElementCaseItemInfo.ToFullItem();
		}
	}

	public class ElementItemInfo
	{
		public ElementCaseItemInfo ElementCaseItemInfo { get; set; }

		public int Index { get; set; }

		public int ItemNo { get; set; }

		/// <summary>
		/// Looks only at the weapon and cloth details and ignores Bag; entries built by
		/// GetElementCaseItemList pass null for both and so start out true.
		/// </summary>
		public bool isEmptyItemInfo
		{
			get
			{
				if (WeaponInfo == null)
				{
					return ClothInfo == null;
				}
				return false;
			}
		}

		public ItemElement ItemElement
		{
			get
			{
				return ElementCaseItemInfo.ItemElement;
			}
			set
			{
				ElementCaseItemInfo.ItemElement = value;
			}
		}

		public InventoryListResponsePacket.Bag? Bag
		{
			get
			{
				return ElementCaseItemInfo.Bag;
			}
			set
			{
				ElementCaseItemInfo.Bag = value;
			}
		}

		public ItemInfoWeaponResponsePacket WeaponInfo
		{
			get
			{
				return ElementCaseItemInfo.WeaponInfo;
			}
			set
			{
				ElementCaseItemInfo.WeaponInfo = value;
			}
		}

		public ItemInfoClothingResponsePacket ClothInfo
		{
			get
			{
				return ElementCaseItemInfo.ClothInfo;
			}
			set
			{
				ElementCaseItemInfo.ClothInfo = value;
			}
		}

		/// <summary>
		/// Returns 0 when there is no Bag, so callers cannot tell a missing bag apart from a unique
		/// number of 0.
		/// </summary>
		public long itemUniqueNo
		{
			get
			{
				if (Bag.HasValue)
				{
					InventoryListResponsePacket.Bag value = Bag.Value;
					return value.itemUniqueNo;
				}
				return 0L;
			}
		}

		public ElementItemInfo()
		{
			ElementCaseItemInfo = new ElementCaseItemInfo();
			ItemNo = 0;
			Index = 0;
		}

		public ElementItemInfo(int itemNo, int index, ItemElement item, InventoryListResponsePacket.Bag? bag, ItemInfoWeaponResponsePacket wep, ItemInfoClothingResponsePacket cloth)
		{
			ElementCaseItemInfo = new ElementCaseItemInfo(item, bag, wep, cloth);
			ItemNo = itemNo;
			Index = index;
		}

		public FullItemInfo ToFullItem()
		{
			return ElementCaseItemInfo.ToFullItem();
		}
	}

	public enum PullDownCategory
	{
		ALL = 0,
		WEAPON = 1,
		ARMOR = 2,
		FIX_ELEMENT_SORT = 3,
		SORT_FILTER = 4,
	}

	/// <summary>
	/// Labels for each pull-down category, filled from the string table in Awake.
	/// </summary>
	private CompactDictionary<PullDownCategory, string> m_CatNameDic;

	public CompactDictionary<PullDownCategory, string> CatNameDic
	{
		get
		{
			return m_CatNameDic;
		}
	}

	/// <summary>
	/// Init waits until three seconds after this time have passed, and never more than three
	/// seconds. The default value lies far in the past, so it causes no wait.
	/// </summary>
	private DateTime m_expandItemUseTime;

	public DateTime ExpandItemUseTime
	{
		get
		{
			return m_expandItemUseTime;
		}
		set
		{
			m_expandItemUseTime = value;
		}
	}

	/// <summary>
	/// Always gives a new UI. A live instance is destroyed first, then the mode fields are written
	/// on the new component before Start runs.
	/// </summary>
	public static ElementCaseManager CreateNPC(int npcNo)
	{
		GameObject gameObject = null;
		if (!(inst != null))
		{
			gameObject = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, Module.gxp<string>(3244533178u));
			inst = gameObject.GetComponent<ElementCaseManager>();
		}
		else
		{
			// When an instance already exists, its whole GameObject is destroyed and a new UI is
			// created, so the mode fields written below go onto the new instance.
			Destroy(inst.gameObject);
			gameObject = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, Module.gxp<string>(3244533178u));
			inst = gameObject.GetComponent<ElementCaseManager>();
		}
		inst.m_createMode = CreateMode.CretateNpc;
		inst.m_initAfterState = State.NpcMain;
		inst.m_npcNo = npcNo;
		return inst;
	}

	/// <summary>
	/// Sets the NPC number to 0, so ReleaseCheck shows no NPC message and takes the main-menu path
	/// when the case is locked.
	/// </summary>
	public static ElementCaseManager CreateMainMenu()
	{
		if (!(inst != null))
		{
			GameObject gameObject = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, Module.gxp<string>(3244533178u));
			inst = gameObject.GetComponent<ElementCaseManager>();
		}
		else
		{
			Destroy(inst.gameObject);
			GameObject gameObject = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, Module.gxp<string>(3244533178u));
			inst = gameObject.GetComponent<ElementCaseManager>();
		}
		inst.m_createMode = CreateMode.CretateMain;
		inst.m_initAfterState = State.MainMenuMain;
		inst.m_npcNo = 0;
		return inst;
	}

	private void Awake()
	{
		m_useNewFilterSort = SortFilterUtil.IsEnableUseNewFilterSort(GameConstants.USE_NEW_SORT_FILTER_CRYSTAL_CASE);
		m_CatNameDic = new CompactDictionary<PullDownCategory, string>();
		m_CatNameDic.Add(PullDownCategory.ALL, StringTable.GetStringTable((StringTable.TableData)200));
		m_CatNameDic.Add(PullDownCategory.WEAPON, StringTable.GetStringTable((StringTable.TableData)202));
		m_CatNameDic.Add(PullDownCategory.ARMOR, StringTable.GetStringTable((StringTable.TableData)203));
		m_CatNameDic.Add(PullDownCategory.FIX_ELEMENT_SORT, StringTable.GetStringTable((StringTable.TableData)4042));
		m_CatNameDic.Add(PullDownCategory.SORT_FILTER, StringTable.GetStringTable((StringTable.TableData)4618));
		m_expandItemUseTime = default(DateTime);
	}

	/// <summary>
	/// Unity calls Start after the factory has returned, so Init sees the mode and first state the
	/// factory wrote. The first run is the only one that does the unlock check.
	/// </summary>
	private void Start()
	{
		StartCoroutine(Init(delegate
		{
			inst.ChangeState(m_initAfterState);
		}, true));
	}

	private void OnDestroy()
	{
		// Clear the static reference first, if it still points here, so that CreateNPC and
		// CreateMainMenu build a new UI on the next call and don't reuse this one.
		if (inst == this)
		{
			inst = null;
		}
		// The sub-menus are separate objects created by Init, so they are destroyed here along
		// with this manager.
		if (m_ElementCaseSelectMenu != null)
		{
			UnityEngine.Object.Destroy(m_ElementCaseSelectMenu.gameObject);
		}
		if (m_ElementCaseItemSelectMenu != null)
		{
			UnityEngine.Object.Destroy(m_ElementCaseItemSelectMenu.gameObject);
		}
		if (m_ElementCaseItemRestoreMenu != null)
		{
			UnityEngine.Object.Destroy(m_ElementCaseItemRestoreMenu.gameObject);
		}
		if (m_createMode == CreateMode.CretateMain)
		{
			UIManager.MainUIVisible = true;
		}
		if (m_Result != null)
		{
			m_Result(m_return);
		}
	}

	/// <summary>
	/// Loads every piece of data the sub-menus read, then makes any missing sub-menus and calls
	/// dst. The steps depend on their order: OpenMessageCheck reads the case list, so that list has
	/// to be fetched first.
	/// </summary>
	private IEnumerator Init(Action dst, bool release_check)
	{
		if (m_createMode == CreateMode.CretateMain)
		{
			UIManager.MainUIVisible = false;
		}
		// If the case is still locked, the Close state is entered before any sub-menu exists;
		// Close does not touch the sub-menus, so this works.
		if (release_check)
		{
			bool release = false;
			yield return ReleaseCheck(delegate(bool ret)
			{
				release = ret;
			});
			if (!release)
			{
				ChangeState(State.Close);
				yield break;
			}
		}
		CommonUtilBase.CreateConnectDialog();
		yield return GetElementCaseItemList();
		// On the first open the connect dialog is taken down while the first-open message may
		// show, then put back up for the remaining requests.
		if (release_check)
		{
			CommonUtilBase.DeleteConnectDialog();
			yield return OpenMessageCheck();
			CommonUtilBase.CreateConnectDialog();
		}
		yield return GetCostItemList();
		yield return GetCostItemListInWareHouse();
		yield return CommonApi.ElementCaseGetAddStatusStart(delegate(ElementCaseGetAddStatusResponse obj)
		{
			m_addStatusPacket = obj;
		});
		ChrStatRequestPacket req = new ChrStatRequestPacket();
		yield return NetManager.inst.ExchangePacket<ChrStatResponsePacket>(delegate(ChrStatResponsePacket obj)
		{
			m_chrStatPacket = obj;
		}, req);
		GetItemStatusListRequest req2 = new GetItemStatusListRequest();
		yield return NetManager.inst.ExchangePacket<GetItemStatusInfoListResponse>(delegate(GetItemStatusInfoListResponse obj)
		{
			m_itemStatusListPacket = obj;
		}, req2);
		// Example: with the expand time 1 second ago, waitTime is about 2 seconds, and
		// Mathf.Min(3, 2) gives a 2-second wait. A time 5 seconds ago gives a negative span, and
		// there is no wait.
		TimeSpan waitTime = m_expandItemUseTime.AddSeconds(3.0) - DateTime.Now;
		if (waitTime.TotalSeconds > 0.0)
		{
			float min = Mathf.Min(3f, (float)waitTime.TotalSeconds);
			yield return new WaitForSeconds(min);
		}
		CommonUtilBase.DeleteConnectDialog();
		// The sub-menus are created only on the first run; later ReInit runs reuse the existing
		// ones.
		if (m_ElementCaseSelectMenu == null)
		{
			m_ElementCaseSelectMenu = ElementCaseSelectMenu.Create(delegate(ElementItemInfo obj)
			{
				m_selectElementItem = obj;
			});
		}
		if (m_ElementCaseItemRestoreMenu == null)
		{
			m_ElementCaseItemRestoreMenu = ElementCaseItemRestoreMenu.Create();
		}
		if (m_ElementCaseItemSelectMenu == null)
		{
			m_ElementCaseItemSelectMenu = ElementCaseItemSelectMenu.Create();
		}
		dst();
	}

	/// <summary>
	/// Keeps bag items that are not locked and not equipped, have a known ItemElement, and are not
	/// equipment, avatar, jewel or astra items. Example: for bag entries A (locked), B, C
	/// (equipped) and D, where B and D pass the kind checks, B gets Index 1 and D gets Index 2.
	/// </summary>
	private IEnumerator GetCostItemList()
	{
		m_bagCostItemList.Clear();
		InventoryListResponsePacket.Bag[] bagItemList = null;
		yield return CommonApi.GetInventoryItemListStart(delegate(InventoryListResponsePacket list)
		{
			bagItemList = list.inBag;
		});
		EquipListResponsePacket eqListPacket = null;
		yield return CommonUtil.GetEquipList(delegate(EquipListResponsePacket list)
		{
			eqListPacket = list;
		});
		int curr_index = 1;
		InventoryListResponsePacket.Bag[] array = bagItemList;
		int i = 0;
		while (i < array.Length)
		{
			InventoryListResponsePacket.Bag bag = array[i];
			// An item counts as equipped when its unique number appears in the equip list's
			// unique-number array.
			if (!bag.locked && !(System.Array.FindIndex(eqListPacket.inEquipItemList, (long obj) => obj == bag.itemUniqueNo) >= 0))
			{
				ItemElement itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(bag.itemNo);
				if (!(itemElement == null) && !itemElement.isEquipItem && !itemElement.isAvatar && !itemElement.isJewel && !itemElement.isAstra)
				{
					m_bagCostItemList.Add(new CostItemInfo(curr_index, itemElement, bag, null, null));
					curr_index++;
				}
			}
			int num = i + 1;
			i = num;
		}
	}

	/// <summary>
	/// Applies the same filter as GetCostItemList but without the equipped check; warehouse Index
	/// values start again at 1.
	/// </summary>
	private IEnumerator GetCostItemListInWareHouse()
	{
		InventoryListResponsePacket.Bag[] warehouseList = null;
		m_warehouseCostItemList.Clear();
		yield return CommonApi.ListupGarageStart(delegate(InventoryListResponsePacket.Bag[] list, int capacity)
		{
			warehouseList = list;
		});
		int curr_index = 1;
		int j = 0;
		while (j < warehouseList.Length)
		{
			InventoryListResponsePacket.Bag bag = warehouseList[j];
			if (!bag.locked)
			{
				ItemElement element = GlobalResources.GLOBAL_RESOURCES.itemData.find(bag.itemNo);
				if (!(element == null) && !element.isEquipItem && !element.isAvatar && !element.isJewel && !element.isAstra)
				{
					m_warehouseCostItemList.Add(new CostItemInfo(curr_index, element, bag, null, null));
					curr_index++;
				}
			}
			int num2 = j + 1;
			j = num2;
		}
	}

	/// <summary>
	/// Unlike the cost lists, keeps every case entry whose item number resolves, locked or not, and
	/// skips unknown numbers without using up an index.
	/// </summary>
	private IEnumerator GetElementCaseItemList()
	{
		InventoryListResponsePacket.Bag[] itemList = null;
		yield return CommonApi.ListupElementCaseStart(delegate(InventoryListResponsePacket.Bag[] list, int cap)
		{
			itemList = list;
			m_elementItemListCapacity = cap;
		});
		int curr_index = 1;
		m_elementItemList.Clear();
		for (int j = 0; j < itemList.Length; j++)
		{
			InventoryListResponsePacket.Bag bag = itemList[j];
			ItemElement itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(bag.itemNo);
			if (itemElement != null)
			{
				m_elementItemList.Add(new ElementItemInfo(bag.itemNo, curr_index, itemElement, bag, null, null));
				curr_index++;
			}
		}
	}

	/// <summary>
	/// Asks the server for weapon details when the item is a weapon, or for clothing details when
	/// it is armor; jewels and unknown items make no request. The bool passed to dst tells whether
	/// a request was made, and dst is called in every case.
	/// </summary>
	public IEnumerator GetItemUniqueInfo(Action<bool, ItemInfoWeaponResponsePacket, ItemInfoClothingResponsePacket> dst, InventoryListResponsePacket.Bag bag, ItemElement ele = null)
	{
		bool release = false;
		ItemInfoWeaponResponsePacket wep = null;
		ItemInfoClothingResponsePacket cloth = null;
		if (ele == null)
		{
			ele = GlobalResources.GLOBAL_RESOURCES.itemData.find(bag.itemNo);
		}
		if (ele != null && !ele.isJewel)
		{
			if (ele.isWeapon)
			{
				release = true;
				yield return CommonUtil.GetWeaponUniqueInfo(bag.itemUniqueNo, delegate(long uniID, ItemInfoWeaponResponsePacket wepPacket)
				{
					wep = wepPacket;
				});
			}
			else if (ele.isArmor)
			{
				release = true;
				yield return CommonUtil.GetClothUniqueInfo(bag.itemUniqueNo, delegate(long uniID, ItemInfoClothingResponsePacket clothPacket)
				{
					cloth = clothPacket;
				});
			}
		}
		dst(release, wep, cloth);
	}

	/// <summary>
	/// Gives the same results as GetItemUniqueInfo without any server request: the detail packet is
	/// built from the bag data alone, and dst is called synchronously.
	/// </summary>
	public void GetItemUniqueInfoNotServer(Action<bool, ItemInfoWeaponResponsePacket, ItemInfoClothingResponsePacket> dst, InventoryListResponsePacket.Bag bag, ItemElement ele = null)
	{
		bool isWeaponOrArmor = false;
		ItemInfoWeaponResponsePacket weapon = null;
		ItemInfoClothingResponsePacket clothing = null;
		if (ele == null)
		{
			ele = GlobalResources.GLOBAL_RESOURCES.itemData.find(bag.itemNo);
		}
		if (ele != null && !ele.isJewel)
		{
			if (ele.isWeapon)
			{
				isWeaponOrArmor = true;
				weapon = CommonUtil.GetDisguiseWeaponUniquePacket(ref bag);
			}
			else if (ele.isArmor)
			{
				isWeaponOrArmor = true;
				clothing = CommonUtil.GetDisguiseClothUniquePacket(bag);
			}
		}
		dst(isWeaponOrArmor, weapon, clothing);
	}

	/// <summary>
	/// Reports through dst whether the case is unlocked. Before that it shows the matching message
	/// and waits until the player closes it.
	/// </summary>
	public IEnumerator ReleaseCheck(Action<bool> dst)
	{
		bool release = true;
		string npcName = GlobalResources.GLOBAL_RESOURCES.npcData.find(m_npcNo).name;
		if (!ElementCaseUtil.ElementCaseEnableCheck())
		{
			release = false;
			if (m_createMode == CreateMode.CretateNpc)
			{
				if (m_npcNo > 0)
				{
					UGUI.PagedMessageWindow lockMessageWindow = UGUI.PagedMessageWindow.Create(null, 0f);
					lockMessageWindow.SetMessageInfo(GlobalResources.GLOBAL_RESOURCES.npcTextData.GetText(m_npcNo, TEXT_LOCK_UI), npcName);
					// A destroyed Unity object compares as false, so this yields one frame at a
					// time until the window is gone.
					while (lockMessageWindow)
					{
						yield return null;
					}
				}
			}
			else if (m_createMode == CreateMode.CretateMain)
			{
				// Main-menu mode shows an OK window that includes the level at which the case
				// unlocks, as returned by ElementCaseUtil.
				OkWindowExec okWindowExec = OkWindowExec.Create(delegate(bool res)
				{
				}, StringTable.GetStringTable((StringTable.TableData)4432), string.Format(StringTable.GetStringTable((StringTable.TableData)4445), ElementCaseUtil.GetElementCaseReleaseLv()));
				while (okWindowExec)
				{
					yield return null;
				}
			}
		}
		else if (m_createMode == CreateMode.CretateNpc && m_npcNo > 0)
		{
			UGUI.PagedMessageWindow unlockMessageWindow = UGUI.PagedMessageWindow.Create(null, 0f);
			unlockMessageWindow.SetMessageInfo(GlobalResources.GLOBAL_RESOURCES.npcTextData.GetText(m_npcNo, TEXT_UNLOCK_UI), npcName);
			while (unlockMessageWindow)
			{
				yield return null;
			}
		}
		dst(release);
	}

	/// <summary>
	/// On a player's first open the stored value is missing and reads as -1. It is then set to 1 so
	/// this runs once per player number, and the explanation window appears only if the case is
	/// empty at that moment.
	/// </summary>
	public IEnumerator OpenMessageCheck()
	{
		int openState = PlayerPrefs.GetInt(ELEMENTCASE_OPEN_MSG + PlayerController.inst.fieldPlayer.playerNo, -1);
		if (openState == -1)
		{
			PlayerPrefs.SetInt(ELEMENTCASE_OPEN_MSG + PlayerController.inst.fieldPlayer.playerNo, 1);
			if (ElementItemList.Length <= 0)
			{
				OkWindowExec okWindowExec = OkWindowExec.CreateLabelScrollMenu(delegate(bool res)
				{
				}, StringTable.GetStringTable((StringTable.TableData)5463), Module.gxo<string>(913527427u) + StringTable.GetStringTable((StringTable.TableData)5464) + Module.gxl<string>(1585132227u));
				while (okWindowExec)
				{
					yield return null;
				}
			}
		}
	}

	/// <summary>
	/// Needs m_addStatusPacket, which Init fills. For each of six elements it puts the regist value
	/// and the soulgem regist value side by side.
	/// </summary>
	public string GetTotalAddStatusString()
	{
		return string.Format(Module.gxp<string>(3498210776u), StringTable.GetStringTable((StringTable.TableData)5465), StringTable.GetStringTable((StringTable.TableData)5479), string.Format(Module.gxn<string>(4283511216u), StringTable.GetStringTable((StringTable.TableData)5466), m_addStatusPacket.regist_fire.ToString(Module.gxn<string>(1731831867u)), m_addStatusPacket.soulgem_regist_fire.ToString(Module.gxo<string>(1658229561u))), string.Format(Module.gxl<string>(3572553335u), StringTable.GetStringTable((StringTable.TableData)5467), m_addStatusPacket.regist_water.ToString(Module.gxl<string>(2645049004u)), m_addStatusPacket.soulgem_regist_water.ToString(Module.gxm<string>(3301374427u))), string.Format(Module.gxn<string>(4283511216u), StringTable.GetStringTable((StringTable.TableData)5468), m_addStatusPacket.regist_wind.ToString(Module.gxm<string>(3301374427u)), m_addStatusPacket.soulgem_regist_wind.ToString(Module.gxm<string>(3301374427u))), string.Format(Module.gxo<string>(1603902272u), StringTable.GetStringTable((StringTable.TableData)5469), m_addStatusPacket.regist_earth.ToString(Module.gxm<string>(3301374427u)), m_addStatusPacket.soulgem_regist_earth.ToString(Module.gxp<string>(3601014586u))), string.Format(Module.gxn<string>(4283511216u), StringTable.GetStringTable((StringTable.TableData)5470), m_addStatusPacket.regist_light.ToString(Module.gxo<string>(1658229561u)), m_addStatusPacket.soulgem_regist_light.ToString(Module.gxo<string>(1658229561u))), string.Format(Module.gxn<string>(4283511216u), StringTable.GetStringTable((StringTable.TableData)5471), m_addStatusPacket.regist_dark.ToString(Module.gxl<string>(2645049004u)), m_addStatusPacket.soulgem_regist_dark.ToString(Module.gxn<string>(1731831867u))), StringTable.GetStringTable((StringTable.TableData)5480));
	}

	/// <summary>
	/// Works on a copy of the bag list, or of the warehouse list when isBag is false. It removes
	/// kinds the settings filter out, sorts by settings.SortMode, and returns a new array, leaving
	/// the cached list unchanged.
	/// </summary>
	public CostItemInfo[] CreateBagCostItemFilterList(ItemSortFilterWindow.SortFilterSettings settings, bool isBag)
	{
		List<CostItemInfo> tmpList = ((!isBag) ? m_warehouseCostItemList : m_bagCostItemList);
		tmpList = new List<CostItemInfo>(tmpList);
		// The filter runs before sorting, so items that are filtered out never reach
		// SortFilterUtil.
		tmpList.RemoveAll((CostItemInfo info) => !settings.isEnableItemKindFilter(info.ItemElement));
		List<SortFilterUtil.SortItemInfo> list = new List<SortFilterUtil.SortItemInfo>();
		foreach (CostItemInfo item in tmpList)
		{
			list.Add(new SortFilterUtil.SortItemInfo(item.Index, item.ItemElement, item));
		}
		SortFilterUtil.ExecItemSort(ref list, settings.SortMode);
		tmpList.Clear();
		foreach (SortFilterUtil.SortItemInfo item2 in list)
		{
			// Sort entries carry the original object as metaData; an entry whose metaData is not a
			// CostItemInfo is dropped from the result.
			CostItemInfo costItemInfo = item2.metaData as CostItemInfo;
			if (costItemInfo != null)
			{
				tmpList.Add(costItemInfo);
			}
		}
		return tmpList.ToArray();
	}

	/// <summary>
	/// Same filter, sort and copy steps as CreateBagCostItemFilterList, applied to the case list.
	/// </summary>
	public ElementItemInfo[] CreateElementItemFilterList(ItemSortFilterWindow.SortFilterSettings settings)
	{
		List<ElementItemInfo> list = new List<ElementItemInfo>(m_elementItemList);
		list.RemoveAll((ElementItemInfo info) => !settings.isEnableItemKindFilter(info.ItemElement));
		List<SortFilterUtil.SortItemInfo> sortInfoList = new List<SortFilterUtil.SortItemInfo>();
		foreach (ElementItemInfo item in list)
		{
			sortInfoList.Add(new SortFilterUtil.SortItemInfo(item.Index, item.ItemElement, item));
		}
		SortFilterUtil.ExecItemSort(ref sortInfoList, settings.SortMode);
		list.Clear();
		foreach (SortFilterUtil.SortItemInfo item2 in sortInfoList)
		{
			ElementItemInfo elementItemInfo = item2.metaData as ElementItemInfo;
			if (elementItemInfo != null)
			{
				list.Add(elementItemInfo);
			}
		}
		return list.ToArray();
	}

	/// <summary>
	/// Shows or hides the three sub-menus for the requested state; every branch except Close
	/// dereferences all three, so they must exist.
	/// </summary>
	public void ChangeState(State state)
	{
		switch (state)
		{
		case State.None:
			m_ElementCaseSelectMenu.gameObject.SetActive(false);
			m_ElementCaseItemRestoreMenu.gameObject.SetActive(false);
			m_ElementCaseItemSelectMenu.gameObject.SetActive(false);
			break;
		case State.NpcMain:
		case State.MainMenuMain:
			m_ElementCaseSelectMenu.gameObject.SetActive(true);
			m_ElementCaseItemRestoreMenu.gameObject.SetActive(false);
			m_ElementCaseItemSelectMenu.gameObject.SetActive(false);
			if (state == State.NpcMain)
			{
				StartCoroutine(m_ElementCaseSelectMenu.InitInfo(ElementCaseSelectMenu.MenuMode.Npc));
			}
			else if (state == State.MainMenuMain)
			{
				StartCoroutine(m_ElementCaseSelectMenu.InitInfo(ElementCaseSelectMenu.MenuMode.Main));
			}
			break;
		// The reload flag takes effect only for the first InitInfo call after a ReInit, because it
		// is cleared right after being passed.
		case State.NpcElementCaseInItemSelect:
			m_ElementCaseSelectMenu.gameObject.SetActive(false);
			m_ElementCaseItemRestoreMenu.gameObject.SetActive(false);
			m_ElementCaseItemSelectMenu.gameObject.SetActive(true);
			StartCoroutine(m_ElementCaseItemSelectMenu.InitInfo(isReInitElement));
			isReInitElement = false;
			break;
		case State.NpcRestoreItemSelect:
			m_ElementCaseSelectMenu.gameObject.SetActive(false);
			m_ElementCaseItemSelectMenu.gameObject.SetActive(false);
			m_ElementCaseItemRestoreMenu.gameObject.SetActive(true);
			StartCoroutine(m_ElementCaseItemRestoreMenu.InitInfo(isReInitRestore));
			isReInitRestore = false;
			break;
		// The sub-menus keep their current visibility while Init reloads the data without the
		// unlock check; Init then enters the matching select state with the reload flag set.
		case State.ReInitNpcCaseInItemSelect:
		case State.ReInitNpcRestoreItemSelect:
			if (state == State.ReInitNpcCaseInItemSelect)
			{
				m_initAfterState = State.NpcElementCaseInItemSelect;
				isReInitElement = true;
			}
			else if (state == State.ReInitNpcRestoreItemSelect)
			{
				m_initAfterState = State.NpcRestoreItemSelect;
				isReInitRestore = true;
			}
			StartCoroutine(Init(delegate
			{
				inst.ChangeState(m_initAfterState);
			}, false));
			break;
		// All sub-menus are hidden before the reload, and the chosen main state is entered once
		// Init finishes.
		case State.ReInitNpcMain:
		case State.ReInitMainMenuMain:
			m_ElementCaseSelectMenu.gameObject.SetActive(false);
			m_ElementCaseItemRestoreMenu.gameObject.SetActive(false);
			m_ElementCaseItemSelectMenu.gameObject.SetActive(false);
			if (state == State.ReInitNpcMain)
			{
				m_initAfterState = State.NpcMain;
			}
			else if (state == State.ReInitMainMenuMain)
			{
				m_initAfterState = State.MainMenuMain;
			}
			StartCoroutine(Init(delegate
			{
				inst.ChangeState(m_initAfterState);
			}, false));
			break;
		// m_return becomes false, so OnDestroy reports false. Unity destroys the object at the end
		// of the frame, and OnDestroy then removes the sub-menus.
		case State.Close:
			CommonApi.ActionInspectionNotifyStart();
			m_return = false;
			UnityEngine.Object.Destroy(base.gameObject);
			break;
		}
	}
}
