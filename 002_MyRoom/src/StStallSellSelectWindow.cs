/*
 * Lets the player pick an item from their bag or garage to list at a street stall, shown as pages
 * of ten bars per item category. Init fetches the equip list, bag and garage over the network,
 * stamps each item with a 1-based index and its item data, and builds page lists indexed
 * [category][page][bar]. The pull-down, the bag/garage button and the sort-filter window all
 * rebuild or reselect those page lists, reset the pager to page 1 and call UpdateBar to redraw.
 * Clicking a filled bar hands the item to StreetStallManager.ChangeSellInput.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StStallSellSelectWindow : UiPanelControl
{
	/// <summary>
	/// Category slots for the page lists; MAX sizes the outer list, so each page list holds eight
	/// category entries, SORT_FILTER included.
	/// </summary>
	public enum ITEM_KIND
	{
		ALL = 0,
		USE,
		WEAPON,
		ARMOR,
		COLLECTION,
		AVATAR_WEAPON,
		AVATAR_ARMOR,
		SORT_FILTER,
		MAX,
	}

	public enum EQ_SITE
	{
		RIGHT_HAND = 0,
		LEFT_HAND,
		HEAD,
		TOP,
		BOTTOM,
		ACCE1,
		ACCE2,
		MAX
	}

	public enum BAG_KIND
	{
		BAG = 0,
		GARAGE,
		MAX,
	}

	/// <summary>
	/// Pull-down labels indexed by ITEM_KIND; SetText overwrites every entry with localized text
	/// before the window is used.
	/// </summary>
	string[] ITEM_KIND_NAME =
	{
		"ITEM_KIND_ALL",
		"ITEM_KIND_USE",
		"ITEM_KIND_WEAPON",
		"ITEM_KIND_ARMOR",
		"ITEM_KIND_COLLECTION",
		"ITEM_KIND_AVATAR_WEAPON",
		"ITEM_KIND_AVATAR_ARMOR",
		"ITEM_KIND_SORT_FILTER",
	};

	/// <summary>
	/// Bars per page; CreateList starts a new page when the last one reaches this count, and
	/// UpdateBarTask walks exactly this many bars.
	/// </summary>
	private const int PAGE_MAX_BAR = 10;

	private EquipListResponsePacket m_EQListPacket;
	private List<ItemBarBase> m_ItemBarList;

	/// <summary>
	/// Indexed [ITEM_KIND][page][bar]; every category always holds at least one page, possibly
	/// empty, so a page count of 1 or more is always available for the pager.
	/// </summary>
	private List<List<List<InventoryListResponsePacket.Bag>>> m_BagItemPageList;
	private List<List<List<InventoryListResponsePacket.Bag>>> m_WareItemPageList;
	/// <summary>
	/// Aliases either the bag or the garage page list. Rebuilds Clear and refill those lists in
	/// place instead of replacing them, so this reference stays valid.
	/// </summary>
	private List<List<List<InventoryListResponsePacket.Bag>>> m_NowSelectItemPageList;

	/// <summary>
	/// Full unfiltered bag and garage contents from the last fetch; the new sort-filter path and
	/// ChangeCategory rebuild the page lists from these.
	/// </summary>
	private List<InventoryListResponsePacket.Bag> m_bagItemList = new List<InventoryListResponsePacket.Bag>();
	private List<InventoryListResponsePacket.Bag> m_garageItemList = new List<InventoryListResponsePacket.Bag>();

	//アイテム選択画面で今表示しているbar
	private int m_NowSelect;
	//一覧にあるユニーク武器
	private CompactDictionary<long, ItemInfoWeaponResponsePacket> m_WeaponUniqueInfoList;
	/// <summary>
	/// Caches keyed by itemUniqueNo so the unique-info packet is built once per item; Init clears
	/// them.
	/// </summary>
	private CompactDictionary<long, ItemInfoClothingResponsePacket> m_ClothUniqueInfoList;

	//装備リスト
	private int[] m_EquipItemNoAry;

	private BAG_KIND m_BagKind;

	[SerializeField]
	private UILabel m_BagButtonLabel = null;
	[SerializeField]
	private UILabel m_TitleLabel = null;
	[SerializeField]
	private UILabel m_CategoryNameLabel = null;
	[SerializeField]
	private UILabel m_BackButtonLabel = null;

	[SerializeField]
	private UILabel m_BagButtonNameLabel = null;
	bool m_isBackKey = false;

	[SerializeField]
	private BarPageControl m_BarPageCtrl = null;
	[SerializeField]
	private ScrollBarPanel_lambda m_ScrollBarPanel = null;

	[SerializeField]
	private PullDownListButton m_PullDownListButton = null;
	CompactDictionary<string, ITEM_KIND> m_ItemKindDic;

	private UIFocusableComponent m_FocusCom = null;

	/// <summary>
	/// Chosen once in Awake from a game constant; switches between the plain category lists and the
	/// sort/filter path everywhere below.
	/// </summary>
	private bool m_useNewFilterSort;

	/// <summary>
	/// Separate settings for bag and garage; Init reloads both from saved settings and
	/// ChangeSortFilter replaces the one for the current side.
	/// </summary>
	private ItemSortFilterWindow.SortFilterSettings m_bagSortFilterSettings;
	private ItemSortFilterWindow.SortFilterSettings m_garageSortFilterSettings;

	protected override void Awake()
	{
		base.Awake();

		m_NowSelect = 0;

		m_WeaponUniqueInfoList = new CompactDictionary<long, ItemInfoWeaponResponsePacket>();
		m_ClothUniqueInfoList = new CompactDictionary<long, ItemInfoClothingResponsePacket>();
		m_EquipItemNoAry = new int[(int)EQ_SITE.MAX];
		m_ItemBarList = new List<ItemBarBase>();

		m_BagKind = BAG_KIND.BAG;
		m_BagItemPageList = new List<List<List<InventoryListResponsePacket.Bag>>>();
		m_WareItemPageList = new List<List<List<InventoryListResponsePacket.Bag>>>();

		m_ItemKindDic = new CompactDictionary<string, ITEM_KIND>();

		// Read before any list is built, because GetBagItem, Start and ChangeCategory branch on
		// it.
		m_useNewFilterSort = SortFilterUtil.IsEnableUseNewFilterSort(GameConstants.USE_NEW_SORT_FILTER_STSTALL_SELL);

		m_BarPageCtrl.NowPage = 0;
		// Any page change from the pager redraws the ten bars from the current page lists.
		m_BarPageCtrl.UpdateFunc = (idx) =>
		{
			UpdateBar();
		};
		m_NowSelectItemPageList = m_BagItemPageList;

		m_ScrollBarPanel.BarClickFunc = (bar) =>
		{
			PushItemBar(bar);
		};

		// Focus is set up here before the bars exist; UpdateBarTask later resets the focus parts
		// once the bars are created and filled.
		SetFocus();

		m_bagSortFilterSettings = new ItemSortFilterWindow.SortFilterSettings();
		m_garageSortFilterSettings = new ItemSortFilterWindow.SortFilterSettings();
	}

	void SetText()
	{
		StreetStallManager ins = StreetStallManager.inst;
		m_BagButtonLabel.text = ins.GetText(StreetStallManager.TEXT_KEY.SB_NAME_BAG);
		m_BagButtonNameLabel.text = ins.GetText(StreetStallManager.TEXT_KEY.SB_BAG_BUTTON_NAME);
		m_BackButtonLabel.text = ins.m_TextDict[133];
		m_TitleLabel.text = ins.m_TextDict[16];
		if (m_CategoryNameLabel != null)
		{
			m_CategoryNameLabel.text = ins.m_TextDict[17];
		}

		// Replaces the placeholder names with localized text so Init can select the pull-down
		// entry by ITEM_KIND_NAME[m_NowSelect].
		ITEM_KIND_NAME[(int)ITEM_KIND.ALL] = ins.m_TextDict[20];
		ITEM_KIND_NAME[(int)ITEM_KIND.USE] = ins.m_TextDict[21];
		ITEM_KIND_NAME[(int)ITEM_KIND.WEAPON] = ins.m_TextDict[23];
		ITEM_KIND_NAME[(int)ITEM_KIND.ARMOR] = ins.m_TextDict[24];
		ITEM_KIND_NAME[(int)ITEM_KIND.COLLECTION] = ins.m_TextDict[25];
		ITEM_KIND_NAME[(int)ITEM_KIND.AVATAR_WEAPON] = ins.m_TextDict[26];
		ITEM_KIND_NAME[(int)ITEM_KIND.AVATAR_ARMOR] = ins.m_TextDict[27];

		ITEM_KIND_NAME[(int)ITEM_KIND.SORT_FILTER] = StringTable.GetStringTable(StringTable.TableData.TEXT_ITEM_SORT_FILTER_LABEL_NAME);
	}

	// Use this for initialization
	void Start()
	{
		SetText();
		CreateBar();
		CommonApiBase.AddDeleteUIObject(this.gameObject);

		StreetStallManager ins = StreetStallManager.inst;

		// Maps each pull-down label back to its category; the callback below looks the picked
		// label up here, so every label has to be distinct text.
		m_ItemKindDic.Add(ins.m_TextDict[20], ITEM_KIND.ALL);
		m_ItemKindDic.Add(ins.m_TextDict[21], ITEM_KIND.USE);
		m_ItemKindDic.Add(ins.m_TextDict[23], ITEM_KIND.WEAPON);
		m_ItemKindDic.Add(ins.m_TextDict[24], ITEM_KIND.ARMOR);
		m_ItemKindDic.Add(ins.m_TextDict[26], ITEM_KIND.AVATAR_WEAPON);
		m_ItemKindDic.Add(ins.m_TextDict[27], ITEM_KIND.AVATAR_ARMOR);
		m_ItemKindDic.Add(ins.m_TextDict[25], ITEM_KIND.COLLECTION);
		if (m_useNewFilterSort)
		{
			m_ItemKindDic.Add(StringTable.GetStringTable(StringTable.TableData.TEXT_ITEM_SORT_FILTER_LABEL_NAME), ITEM_KIND.SORT_FILTER);
		}

		List<string> itemKindNameList = new List<string>();
		foreach (string name in m_ItemKindDic.Keys)
		{
			itemKindNameList.Add(name);
		}
		
		if (m_PullDownListButton != null)
		{
			m_PullDownListButton.Init(itemKindNameList, (name) =>
			{
				// Picking the sort-filter entry opens the filter window instead of switching
				// category directly; ChangeSortFilter then makes SORT_FILTER the current category.
				if(m_ItemKindDic[name] == ITEM_KIND.SORT_FILTER)
				{
					SortFilterClick();
				}
				else
				{
					ChangeCategory((int)m_ItemKindDic[name]);
				}
			});
			// Only in the new sort-filter mode may the same entry be chosen again.
			m_PullDownListButton.PermitSameSelect = m_useNewFilterSort;
		}
	}

	void CreateBar()
	{
		m_ItemBarList = new List<ItemBarBase>();
		// Creates PAGE_MAX_BAR bars and keeps them in m_ItemBarList; every bar is pushed to z = -1
		// locally.
		m_ScrollBarPanel.CreateAndSetBar<ItemBarBase>((bar, idx) =>
		{
			bar.transform.SetLocalPosZ(-1f);
		}, (barList) =>
		{
			m_ItemBarList = barList;
		}, PAGE_MAX_BAR, ItemBarBase.ResPath);
	}

	public void UpdateBar()
	{
		this.StartCoroutine(UpdateBarTask());
	}

	/// <summary>
	/// Redraws the current page in one step: bar i shows item i of the page, bars past the end are
	/// hidden, and on an empty page bar 0 stays visible in no-item mode. With 23 items and page
	/// index 2, bars 0 to 2 show items and bars 3 to 9 are hidden.
	/// </summary>
	IEnumerator UpdateBarTask()
	{
		int nowPage = m_BarPageCtrl.NowPageAsIdx;

		List<List<List<InventoryListResponsePacket.Bag>>> nowBagList;
		// Chooses the side by m_BagKind directly, which matches m_NowSelectItemPageList because
		// ClickBagButton and Init set both together.
		if (m_BagKind == BAG_KIND.BAG)
		{
			nowBagList = m_BagItemPageList;
		}
		else
		{
			nowBagList = m_WareItemPageList;
		}

		for (int i = 0; i < PAGE_MAX_BAR; i++)
		{
			if (i < nowBagList[m_NowSelect][nowPage].Count)
			{
				InventoryListResponsePacket.Bag item = nowBagList[m_NowSelect][nowPage][i];
				m_ItemBarList[i].SetItem(item);
				m_ItemBarList[i].gameObject.SetActive(true);
				//固有情報を取得する
				if (item.itemUniqueNo != 0)
				{
					if (CommonUtil.CheckEquip(m_EQListPacket, item.itemUniqueNo))
						m_ItemBarList[i].Rmark.enabled = true;
					else
						m_ItemBarList[i].Rmark.enabled = false;
					ItemElement ie = GlobalResources.GLOBAL_RESOURCES.itemData.find(item.itemNo);
					// Weapons and clothing get their unique info from separate caches; a missing
					// entry is built from the bag item and stored before use.
					if (ie.isEquipUniqueInfo)
					{
						//武器の固有情報を取得する
						if (ie.isWeapon)
						{
							if (!m_WeaponUniqueInfoList.ContainsKey(item.itemUniqueNo))
							{
								m_WeaponUniqueInfoList.Add(item.itemUniqueNo, CommonUtil.GetDisguiseWeaponUniquePacket(item));
							}
							m_ItemBarList[i].SetWeaponUniqueInfo(nowBagList[m_NowSelect][nowPage][i], m_WeaponUniqueInfoList[item.itemUniqueNo]);
						}
						else
						{
							if (!m_ClothUniqueInfoList.ContainsKey(item.itemUniqueNo))
							{
								m_ClothUniqueInfoList.Add(item.itemUniqueNo, CommonUtil.GetDisguiseClothUniquePacket(item));
							}
							m_ItemBarList[i].SetClothUniqueInfo(nowBagList[m_NowSelect][nowPage][i], m_ClothUniqueInfoList[item.itemUniqueNo]);
						}
					}
				}
				else
				{
					m_ItemBarList[i].Rmark.enabled = false;
				}
				// Bag-side bars carry the E mark and garage-side bars do not; PushItemBar shows
				// the alert for any bar with the mark instead of opening sell input.
				if (m_BagKind == BAG_KIND.BAG)
				{
					m_ItemBarList[i].Emark.enabled = true;
				}
				else
				{
					m_ItemBarList[i].Emark.enabled = false;
				}
				m_ItemBarList[i].NormalMode();
			}
			else if (i == 0)
			{
				if (!m_ItemBarList[0].gameObject.activeSelf)
				{
					CommonUtilBase.SetActiveRecursively(m_ItemBarList[0].gameObject, true);
				}
				m_ItemBarList[0].NoItemMode();
			}
			else
			{
				m_ItemBarList[i].gameObject.SetActive(false);
			}
		}

		m_ScrollBarPanel.ScrollReset();
		// Rebuilds focus targets after bars are shown or hidden so only the current bars can take
		// focus.
		m_FocusCom.SetParts(GetFocusObjList(), false);
		yield break;
	}

	/// <summary>
	/// Full reset and reload: back to the bag side, category ALL and page 1, saved sort settings
	/// reloaded, then the fetch. The back key is off until the data is in, so the player cannot
	/// leave mid-load.
	/// </summary>
	public IEnumerator Init()
	{
		CommonUtilBase.CreateConnectDialog();

		StreetStallManager.inst.m_CompareItem = 0;
		m_NowSelect = 0;
		m_WeaponUniqueInfoList.Clear();
		m_ClothUniqueInfoList.Clear();
		m_NowSelectItemPageList = m_BagItemPageList;

		m_BagKind = BAG_KIND.BAG;
		StreetStallManager.inst.m_isSelectGarage = false;
		m_BagButtonLabel.text = StreetStallManager.inst.GetText(StreetStallManager.TEXT_KEY.SB_NAME_BAG);
		m_isBackKey = false;

		// Page 1 of 1 is set before the fetch so the pager has a valid range while the connect
		// dialog is up.
		m_BarPageCtrl.NowPage = 1;
		m_BarPageCtrl.MaxPage = 1;

		m_bagSortFilterSettings = SortFilterUtil.LoadItemSortFilterSettings(SortFilterUtil.ItemSortFilterUI.Bag);
		m_garageSortFilterSettings = SortFilterUtil.LoadItemSortFilterSettings(SortFilterUtil.ItemSortFilterUI.GarageDrawer);

		yield return GetBagItem();

		CommonUtilBase.DeleteConnectDialog();
		m_isBackKey = true;
		UpdateBar();

		if (m_PullDownListButton != null && m_useNewFilterSort)
		{
			m_PullDownListButton.SelectBar(ITEM_KIND_NAME[m_NowSelect]);
		}
	}

	/// <summary>
	/// Fetches the equip list, then the bag, then the garage, one at a time. After each wait it
	/// stops if StreetStallManager is gone, so no lists are built for a manager that no longer
	/// exists.
	/// </summary>
	IEnumerator GetBagItem()
	{
		InventoryListResponsePacket.Bag[] itemBag = null;
		InventoryListResponsePacket.Bag[] garItem = null;

		yield return NetManager.inst.ExchangePacket<EquipListResponsePacket>((obj) =>
		{
			m_EQListPacket = obj;
		}, new EquipListRequestPacket());

		if (StreetStallManager.inst == null)
		{
			yield break;
		}

		yield return CommonApi.GetInventoryItemListStart((obj) =>
		{
			itemBag = obj.inBag;
		});

		if (StreetStallManager.inst == null)
		{
			yield break;
		}

		yield return CommonApi.ListupGarageStart((arg1, arg2) =>
		{
			garItem = arg1;
		});

		if (StreetStallManager.inst == null)
		{
			yield break;
		}

		m_bagItemList.Clear();
		m_BagItemPageList.Clear();
		int index = 0;
		for (index = 0; index < (int)ITEM_KIND.MAX; index++)
		{
			m_BagItemPageList.Add(new List<List<InventoryListResponsePacket.Bag>>());
			m_BagItemPageList[index].Add(new List<InventoryListResponsePacket.Bag>());
		}

		// Indexes are 1-based in arrival order, so the third bag item gets index 3; SortItemInfo
		// receives this index in CreateFilterList.
		int itemIndex = 1;
		for (int i = 0; i < itemBag.Length; i++)
		{
			itemBag[i].index = itemIndex;
			itemBag[i].itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(itemBag[i].itemNo);
			itemIndex++;
			m_bagItemList.Add(itemBag[i]);
		}

		if (m_useNewFilterSort)
		{
			CreateFilterList(BAG_KIND.BAG);
		}
		else
		{
			CreateList(itemBag, m_BagItemPageList);
		}

		m_garageItemList.Clear();
		m_WareItemPageList.Clear();
		for (index = 0; index < (int)ITEM_KIND.MAX; index++)
		{
			m_WareItemPageList.Add(new List<List<InventoryListResponsePacket.Bag>>());
			m_WareItemPageList[index].Add(new List<InventoryListResponsePacket.Bag>());
		}

		itemIndex = 1;
		for (int i = 0; i < garItem.Length; i++)
		{
			garItem[i].index = itemIndex;
			garItem[i].itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(garItem[i].itemNo);
			itemIndex++;
			m_garageItemList.Add(garItem[i]);
		}

		if(m_useNewFilterSort)
		{
			CreateFilterList(BAG_KIND.GARAGE);
		}
		else
		{
			CreateList(garItem, m_WareItemPageList);
		}

		// When the current category is SORT_FILTER, the pull-down shows the text for the current
		// filter settings instead of a category name.
		if (m_NowSelect == (int)ITEM_KIND.SORT_FILTER)
		{
			ItemSortFilterWindow.SortFilterSettings settings = (m_BagKind == BAG_KIND.BAG) ? m_bagSortFilterSettings : m_garageSortFilterSettings;
			m_PullDownListButton.ButtonLabel.text = SortFilterUtil.GetCategoryLabelText(settings);
		}

		m_BarPageCtrl.NowPage = 1;
		// Page count comes from the list for the current side and category, e.g. 23 items there
		// give 3 pages.
		m_BarPageCtrl.MaxPage = m_NowSelectItemPageList[m_NowSelect].Count;
	}

	/// <summary>
	/// Appends each sellable item to the ALL pages and to its own category pages, and to the
	/// SORT_FILTER pages only while that category is selected in the new mode. A page fills to ten
	/// before the next one is opened.
	/// </summary>
	void CreateList(InventoryListResponsePacket.Bag[] itemArray, List<List<List<InventoryListResponsePacket.Bag>>> itemPageList)
	{
		//アイテムを種別ごとに分ける
		foreach (InventoryListResponsePacket.Bag item in itemArray)
		{
			//UI上、自由に売却ができないカテゴリはここではじく
			if (CheckEnableListItem(item) == false)
			{
				continue;
			}

			ItemElement ie = GlobalResources.GLOBAL_RESOURCES.itemData.find(item.itemNo);

			// Item kinds above COLLECTION are shifted down one to line up with ITEM_KIND, e.g.
			// kind 6 goes to slot 5, AVATAR_WEAPON.
			int idx = ie.itemKind;
			if ((int)ITEM_KIND.COLLECTION < idx)
			{
				idx--;
			}

			// Each target list's last page is checked and a new one opened when it holds ten, so
			// the eleventh item lands alone on page 2.
			if (itemPageList[(int)ITEM_KIND.ALL][itemPageList[(int)ITEM_KIND.ALL].Count - 1].Count == PAGE_MAX_BAR)
			{
				itemPageList[(int)ITEM_KIND.ALL].Add(new List<InventoryListResponsePacket.Bag>());
			}
			if (itemPageList[idx][itemPageList[idx].Count - 1].Count == PAGE_MAX_BAR)
			{
				itemPageList[idx].Add(new List<InventoryListResponsePacket.Bag>());
			}
			itemPageList[(int)ITEM_KIND.ALL][itemPageList[(int)ITEM_KIND.ALL].Count - 1].Add(item);
			itemPageList[idx][itemPageList[idx].Count - 1].Add(item);

			if (m_useNewFilterSort && m_NowSelect == (int)ITEM_KIND.SORT_FILTER)
			{
				if (itemPageList[(int)ITEM_KIND.SORT_FILTER][itemPageList[(int)ITEM_KIND.SORT_FILTER].Count - 1].Count == PAGE_MAX_BAR)
				{
					itemPageList[(int)ITEM_KIND.SORT_FILTER].Add(new List<InventoryListResponsePacket.Bag>());
				}
				itemPageList[(int)ITEM_KIND.SORT_FILTER][itemPageList[(int)ITEM_KIND.SORT_FILTER].Count - 1].Add(item);
			}
		}
	}

	/// <summary>
	/// Returns false on the first rule the item breaks, in order: locked, arousal count above zero,
	/// monster type above zero, no trade flag in the item data, premium ticket item, wrong trade
	/// state.
	/// </summary>
	bool CheckEnableListItem(InventoryListResponsePacket.Bag item)
	{
		//ロックされたアイテムは売却できない
		if (item.locked)
		{
			return false;
		}

		//覚醒済みのアイテムは売却できない
		if (item.arousal_count.HasValue && item.arousal_count.Value > 0)
		{
			return false;
		}

		//異形のアイテムは売却できない
		if(item.monster_type > 0)
		{
			return false;
		}

		ItemElement ie = GlobalResources.GLOBAL_RESOURCES.itemData.find(item.itemNo);

		//取引不可のアイテムは売却できない
		if (!ie.isTradeMaster)
		{
			return false;
		}

		//プレミアムチケットのアイテムは売却できない
		System.Nullable<int> ticket = StreetStallManager.inst.PremiumTicketItemNo;
		// The ticket number is optional; with no value, no item is excluded by this rule.
		if (ticket.HasValue && StreetStallManager.inst.PremiumTicketItemNo.Value == item.itemNo)
		{
			return false;
		}

		//出品の種類によって売却できる取引状態が異なる
		bool isPremium = (StreetStallManager.inst.m_SellType == StreetStallManager.SellType.PREMIUM) ||
			(StreetStallManager.inst.m_SellType == StreetStallManager.SellType.PREMIUM_APPOINT);
		// Premium sell types accept only tradeState 2, the others only tradeState 1 or below, so
		// no trade state passes both.
		if (isPremium)
		{
			if (item.tradeState != 2)
			{
				return false;
			}
		}
		else
		{
			if (item.tradeState > 1)
			{
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// Keeps items from the full side list that pass the kind filter, sorts them by the saved sort
	/// mode, then rebuilds every category's pages from that order through CreateList.
	/// </summary>
	void CreateFilterList(BAG_KIND kind)
	{
		List<List<List<InventoryListResponsePacket.Bag>>> listPageList = null;
		List<InventoryListResponsePacket.Bag> fromList = null;
		ItemSortFilterWindow.SortFilterSettings settings = null;

		if (kind == BAG_KIND.BAG)
		{
			listPageList = m_BagItemPageList;
			fromList = m_bagItemList;
			settings = m_bagSortFilterSettings;
		}
		else
		{
			listPageList = m_WareItemPageList;
			fromList = m_garageItemList;
			settings = m_garageSortFilterSettings;
		}

		List<SortFilterUtil.SortItemInfo> tmpInfoList = new List<SortFilterUtil.SortItemInfo>();
		
		foreach (InventoryListResponsePacket.Bag item in fromList)
		{
			if (settings.isEnableItemKindFilter(item.itemElement))
			{
				tmpInfoList.Add(new SortFilterUtil.SortItemInfo(item.index, item.itemElement, item));
			}
		}

		SortFilterUtil.ExecItemSort(ref tmpInfoList, settings.SortMode);

		List<InventoryListResponsePacket.Bag> tmpItemList = new List<InventoryListResponsePacket.Bag>();
		foreach (SortFilterUtil.SortItemInfo info in tmpInfoList)
		{
			// Bag is a value type carried as object metadata; an entry whose metadata is not a Bag
			// gives no value and is dropped.
			System.Nullable<InventoryListResponsePacket.Bag> itemBag = info.metaData as System.Nullable<InventoryListResponsePacket.Bag>;	// SortItemInfoのオブジェクトからBag型に変換
			if (itemBag.HasValue)
			{
				tmpItemList.Add(itemBag.Value);
			}
		}

		// Cleared and refilled in place so m_NowSelectItemPageList, which may point at this list,
		// stays valid.
		listPageList.Clear();
		for (int cnt = 0; cnt < (int)ITEM_KIND.MAX; cnt++)
		{
			listPageList.Add(new List<List<InventoryListResponsePacket.Bag>>());
			listPageList[cnt].Add(new List<InventoryListResponsePacket.Bag>());
		}

		CreateList(tmpItemList.ToArray(), listPageList);
	}

	public override void OnChildClick(GameObject component)
	{
		// Buttons are identified by GameObject name; other names are ignored.
		string name = component.name;

		if (name != null)
		{
			if (name.Equals("button_close"))
			{
				StreetStallManager.inst.ChangeSellTypeSelect();
			}

			if (name.Equals("button_bag"))
			{
				ClickBagButton();
			}
		}
	}

	/// <summary>
	/// バックキーで前画面に戻る
	/// </summary>
	public override void OnBackKey()
	{
		// Disabled while loading, while a modal alert is up and while the sort-filter window is
		// open.
		if (m_isBackKey)
		{
			StreetStallManager.inst.ChangeSellTypeSelect();
		}
	}

	/// <summary>
	/// In the new mode both sides are rebuilt from the full item lists, so category pages always
	/// follow the current selection; the old mode already has every category built and only
	/// switches index.
	/// </summary>
	void ChangeCategory(int kind)
	{
		m_NowSelect = kind;

		if (m_useNewFilterSort)
		{
			m_BagItemPageList.Clear();
			m_WareItemPageList.Clear();

			int index = 0;
			for (index = 0; index < (int)ITEM_KIND.MAX; index++)
			{
				m_BagItemPageList.Add(new List<List<InventoryListResponsePacket.Bag>>());
				m_BagItemPageList[index].Add(new List<InventoryListResponsePacket.Bag>());
				m_WareItemPageList.Add(new List<List<InventoryListResponsePacket.Bag>>());
				m_WareItemPageList[index].Add(new List<InventoryListResponsePacket.Bag>());
			}

			CreateList(m_bagItemList.ToArray(), m_BagItemPageList);
			CreateList(m_garageItemList.ToArray(), m_WareItemPageList);
		}

		m_BarPageCtrl.NowPage = 1;
		m_BarPageCtrl.MaxPage = m_NowSelectItemPageList[m_NowSelect].Count;
		UpdateBar();
	}

	private void ClickBagButton()
	{
		// Cycles through BAG_KIND: BAG becomes GARAGE and GARAGE wraps back to BAG because MAX is
		// 2.
		m_BagKind = (BAG_KIND)(((int)m_BagKind + 1) % (int)BAG_KIND.MAX);

		ItemSortFilterWindow.SortFilterSettings settings = null;
		if (m_BagKind == BAG_KIND.BAG)
		{
			m_BagButtonLabel.text = StreetStallManager.inst.GetText(StreetStallManager.TEXT_KEY.SB_NAME_BAG);
			m_NowSelectItemPageList = m_BagItemPageList;
			settings = m_bagSortFilterSettings;
		}
		else
		{
			m_BagButtonLabel.text = StreetStallManager.inst.GetText(StreetStallManager.TEXT_KEY.SB_NAME_GARAGE);
			m_NowSelectItemPageList = m_WareItemPageList;
			settings = m_garageSortFilterSettings;
		}

		StreetStallManager.inst.m_isSelectGarage = (m_BagKind == BAG_KIND.GARAGE);

		// In SORT_FILTER view each side has its own settings, so the new side's filtered list is
		// rebuilt and its label shown.
		if (m_useNewFilterSort && m_NowSelect == (int)ITEM_KIND.SORT_FILTER)
		{
			CreateFilterList(m_BagKind);
			m_PullDownListButton.ButtonLabel.text = SortFilterUtil.GetCategoryLabelText(settings);
		}

		m_BarPageCtrl.NowPage = 1;
		m_BarPageCtrl.MaxPage = m_NowSelectItemPageList[m_NowSelect].Count;
		UpdateBar();
	}

	/// <summary>
	/// Hides this window and blocks the back key while the sort-filter window is open with the
	/// current side's settings; the callback restores both and applies the result.
	/// </summary>
	public void SortFilterClick()
	{
		ItemSortFilterWindow.SortFilterSettings settings = null;
		if(m_BagKind == BAG_KIND.BAG)
		{
			settings = m_bagSortFilterSettings;
		}
		else
		{
			settings = m_garageSortFilterSettings;
		}

		this.gameObject.SetActive(false);
		m_isBackKey = false;

		ItemSortFilterWindow.Create((ret) =>
		{
			this.gameObject.SetActive(true);
			m_isBackKey = true;
			ChangeSortFilter(ret);
		}, settings, SortFilterUtil.ItemSortFilterUI.None);
	}

	void ChangeSortFilter(ItemSortFilterWindow.SortFilterSettings settings)
	{
		if (m_BagKind == BAG_KIND.BAG)
		{
			m_bagSortFilterSettings = settings;
		}
		else
		{
			m_garageSortFilterSettings = settings;
		}

		// Must be set before CreateFilterList, because CreateList only fills the SORT_FILTER pages
		// while it is the current category.
		m_NowSelect = (int)ITEM_KIND.SORT_FILTER;
		CreateFilterList(m_BagKind);

		m_BarPageCtrl.MaxPage = m_NowSelectItemPageList[m_NowSelect].Count;
		m_PullDownListButton.ButtonLabel.text = SortFilterUtil.GetCategoryLabelText(settings);
		m_BarPageCtrl.NowPage = 1;
		UpdateBar();
	}

	/// <summary>
	/// Marked bars show the alert, an empty no-item bar does nothing, and any other bar opens sell
	/// input with a comparison item number chosen by kind and subkind.
	/// </summary>
	void PushItemBar(GameObject component)
	{
		ItemBarBase ib = component.GetComponent<ItemBarBase>();
		if (ib.Emark.enabled)
		{
			this.StartCoroutine(AlartSell());
			return;
		}

		if (ib.IsNoneBar)
		{
			return;
		}

		int selectNo = 0;
		ItemElement ie = GlobalResources.GLOBAL_RESOURCES.itemData.find(ib.ItemInfo.itemNo);
		// Weapons compare against the right-hand slot; armor subkinds 1 to 3 use head, top and
		// bottom; any other item keeps 0.
		if (ie.itemKind == (int)ITEM_KIND.WEAPON)
		{
			selectNo = m_EquipItemNoAry[(int)EQ_SITE.RIGHT_HAND];
		}
		else if (ie.itemKind == (int)ITEM_KIND.ARMOR)
		{
			if (ie.itemsubKind == 1)
			{
				selectNo = m_EquipItemNoAry[(int)EQ_SITE.HEAD];
			}
			else if (ie.itemsubKind == 2)
			{
				selectNo = m_EquipItemNoAry[(int)EQ_SITE.TOP];
			}
			else if (ie.itemsubKind == 3)
			{
				selectNo = m_EquipItemNoAry[(int)EQ_SITE.BOTTOM];
			}
		}
		StreetStallManager.inst.m_CompareItem = selectNo;
		StreetStallManager.inst.ChangeSellInput(false, ib.ItemInfo);
	}

	/// <summary>
	/// Shows a modal OK window with texts 28 and 29, keeps the back key off until the window is
	/// deactivated, then destroys it.
	/// </summary>
	IEnumerator AlartSell()
	{
		// 出品上限アラート
		StreetStallManager stm = StreetStallManager.inst;

		GameObject message = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "OKWindow");
		OKWindow oW = message.AddComponent<OKWindow>();
		oW.SetText(stm.m_TextDict[28], stm.m_TextDict[29]);
		oW.SetModal();
		m_isBackKey = false;
		// Checks once per frame; the window counts as closed once its GameObject is inactive.
		while (message.activeSelf)
		{
			yield return null;
		}
		UnityEngine.Object.DestroyImmediate(message);
		m_isBackKey = true;
	}

	//表示より裏にあるUI(モーダルUI)をフォーカスしないようにする
	public void FocusReset()
	{
		m_FocusCom.SetParts(GetFocusObjList(), true);
	}

	private void SetFocus()
	{
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.BUTTON, this.gameObject);
	}

	/// <summary>
	/// Focus order is the bag button, the pull-down entries, each bar in list order, the pager
	/// controls, then the back button.
	/// </summary>
	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> tmpList = new List<GameObject>();

		//SortFilter
		tmpList.Add(m_BagButtonLabel.transform.parent.gameObject);
		tmpList.AddRange(m_PullDownListButton.GetFocusObjList());

		foreach (ItemBarBase bar in m_ItemBarList)
		{
			tmpList.Add(bar.gameObject);
		}

		tmpList.AddRange(m_BarPageCtrl.GetFocusObjList());
		tmpList.Add(m_BackButtonLabel.transform.parent.gameObject);
		return tmpList;
	}
}
