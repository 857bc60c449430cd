/*
 * Presents the player's bag as a paged list so one item can be picked for attachment, or an empty
 * entry picked to attach nothing, after screening out items that may not be attached. Create
 * instantiates the prefab and stores the result callback; Awake builds labels, empty per-kind
 * lists, a fixed pool of bars and the detail window. Start runs the Init coroutine, which fetches
 * equipment and inventory, files each eligible bag under ALL and its kind, waits for weapon and
 * cloth details, then draws the first page. Category, sort and filter changes replace
 * m_SelectedList, go back to page 1 and redraw through UpdateBar. Closing, the back key and
 * AttachSelect each report through m_Result, then destroy this window and the detail window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 添付アイテム選択用バッグウィンドウ.
/// </summary>
public class AttachItemSelectBagWindow : UiPanelControl
{
	/// <summary>
	/// Values index m_ItemDic, and Awake creates a list for every value below MAX. Init adds only
	/// the empty entry to the SORT_FILTER list; that view is built by CreateFilterList instead.
	/// </summary>
	private enum ItemKind : int
	{
		ALL = 0,
		USE,
		WEAPON,
		CLOTH,
		COLLECT,
		AVA_WEAPON,
		AVA_CLOTH,
		SORT_FILTER,
		MAX
	}

	[SerializeField]
	private UILabel	m_TitleLabel;

	[SerializeField]
	private UILabel	m_CloseButtonLabel;


	[SerializeField]
	private UILabel	m_WeightLabel;

	[SerializeField]
	private UILabel	m_WeightTextLabel;


	[SerializeField]
	private UILabel	m_FrameLabel;

	[SerializeField]
	private UILabel	m_FrameTextLabel;


	[SerializeField]
	private UILabel	m_CategoryTextLabel;

	[SerializeField]
	private UILabel	m_SortTextLabel;

	[SerializeField]
	private BarPageControl	m_BarPageCtrl;

	[SerializeField]
	private ScrollBarPanel_lambda	m_ScrollBarPanel;

	/// <summary>
	/// Pool of MAX_BAR_COUNT bars created once by CreateBar and refilled by UpdateBar for each
	/// page.
	/// </summary>
	private List<AttachItemBar>	m_BarList;

	private GameObject	m_BarPrefab;

	private CompactDictionary<ItemKind, List<InventoryListResponsePacket.Bag>>	m_ItemDic;

	/// <summary>
	/// The currently highlighted bar, kept so ClickBar can clear its highlight when another bar is
	/// picked.
	/// </summary>
	private AttachItemBar	m_SelectBar;

	[SerializeField]
	private PullDownListButton	m_PullDownButton;
	private AttachItemSelectBagWindow.ItemKind	m_NowDispKind;
	/// <summary>
	/// Display names per category; CategoryPullDownChange maps the chosen text back to a kind,
	/// taking the first match.
	/// </summary>
	private CompactDictionary<AttachItemSelectBagWindow.ItemKind, string>	m_CatNameDic;

	[SerializeField]
	private PullDownListButton	m_SortPullDownButton;
	private SortFilterUtil.SortKind	m_NowSortKind;
	/// <summary>
	/// Keyed by display text because the sort pull-down reports the chosen string.
	/// </summary>
	private CompactDictionary<string, SortFilterUtil.SortKind>	m_SortNameDic;
	/// <summary>
	/// Filled by the coroutines Init starts, keyed by item unique number; UpdateBar reads it with
	/// the indexer, so every listed weapon needs an entry.
	/// </summary>
	private CompactDictionary<long, CommonUtilBase.WeaponUniqueInfos>	m_WeaponUniqueInfoList;
	private CompactDictionary<long, CommonUtilBase.ClothUniqueInfos>	m_ClothUniqueInfoList;

	// アイテム使用情報
	private EquipListResponsePacket	m_EQListPacket;	

	/// <summary>
	/// 選択されたアイテム
	/// </summary>
	private InventoryListResponsePacket.Bag? m_SelectItem;
	/// <summary>
	/// 複数選択されたアイテム
	/// </summary>
	private InventoryListResponsePacket.Bag[] m_SelectItems;

	/// <summary>
	/// プレミアム使用中
	/// </summary>
	private bool m_IsPremium;
	/// <summary>
	/// 選択されたアイテムはプレミアムか
	/// </summary>
	private bool m_IsBaseItemPremium;

	/// <summary>
	/// プレミアムチケットのアイテムNo
	/// </summary>
	private int? m_PremiumTicketItemNo;

	/// <summary>
	/// ボタンフォーカス
	/// </summary>
	private UIFocusableComponent m_FocusCom;

	/// <summary>
	/// 添付アイテム詳細選択画面
	/// </summary>
	private AttachItemSelectDetailWindow m_AttachDetail;

	/// <summary>
	/// 選択結果コールバック
	/// </summary>
	private Action<GameConstants.WindowResult, InventoryListResponsePacket.Bag?, int> m_Result;

	/// <summary>
	/// Receives the usetype of -1, 0 or 1 computed in AttachSelect; the first Create overload
	/// leaves it null.
	/// </summary>
	private Action<int> m_UsePreTicket;

	/// <summary>
	/// 新しいソート/フィルタ処理を利用するか
	/// </summary>
	private bool m_useNewFilterSort;

	/// <summary>
	/// 保存したソート/フィルタ設定
	/// </summary>
	private ItemSortFilterWindow.SortFilterSettings m_sortFilterSettings;

	/// <summary>
	/// 現在表示する一覧
	/// </summary>
	private List<InventoryListResponsePacket.Bag> m_SelectedList;

	/// <summary>
	/// 1ページのバー数
	/// </summary>
	private readonly int MAX_BAR_COUNT = 10;
	
	/// <summary>
	/// 生成
	/// </summary>
	public static AttachItemSelectBagWindow Create(Action<GameConstants.WindowResult, InventoryListResponsePacket.Bag?, int> res, InventoryListResponsePacket.Bag? selectItem)
	{
		// Init runs here, before Start's coroutine reads m_SelectItem and m_SelectItems.
		GameObject object1 = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "Prefab/AttachItemSelectBagWindow");
		var window = object1.GetComponent<AttachItemSelectBagWindow>();

		window.Init(res, selectItem);
		return window;
	}

	public static AttachItemSelectBagWindow Create(Action<GameConstants.WindowResult, InventoryListResponsePacket.Bag?, int> res, Action<int> use, InventoryListResponsePacket.Bag? selectItem, InventoryListResponsePacket.Bag[] selectItems, bool isPremium)
	{
		GameObject object1 = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "Prefab/AttachItemSelectBagWindow");
		var window = object1.GetComponent<AttachItemSelectBagWindow>();
		
		window.Init(res, use, selectItem, selectItems, isPremium);
		return window;
	}

	/// <summary>
	/// Leaves m_UsePreTicket null and m_IsPremium false, so AttachSelect skips the ticket callback
	/// and Init applies the non-premium trade-state rule.
	/// </summary>
	private void Init(Action<GameConstants.WindowResult, InventoryListResponsePacket.Bag?, int> res, InventoryListResponsePacket.Bag? selectItem)
	{
		m_Result = res;
		m_SelectItem = selectItem;
		m_SelectItems = null;
	}
	
	private void Init(Action<GameConstants.WindowResult, InventoryListResponsePacket.Bag?, int> res, Action<int> use, InventoryListResponsePacket.Bag? selectItem, InventoryListResponsePacket.Bag[] selectItems, bool isPremium)
	{
		m_Result = res;
		m_SelectItem = selectItem;
		if (m_SelectItem.HasValue)
		{
			// An isTrade of 1 marks the preselected item as premium; with no preselection
			// m_IsBaseItemPremium stays false.
			ItemElement item = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_SelectItem.Value.itemNo);
			m_IsBaseItemPremium = item.isTrade == 1;
		}
		m_IsPremium = isPremium;
		m_UsePreTicket = use;
		m_SelectItems = selectItems;
	}
	
	protected override void Awake()
	{
		base.Awake();

		m_BarList = new List<AttachItemBar>();
		m_BarPrefab = (GameObject)Resources.Load("Prefab/AttachItemBar");

		m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.EF_ITEM_08);
		m_CategoryTextLabel.text = StringTable.GetStringTable(StringTable.TableData.EF_ITEM_09);
		m_SortTextLabel.text = StringTable.GetStringTable(StringTable.TableData.EF_ITEM_10);
		m_CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_CANEL);
		m_WeightTextLabel.text = StringTable.GetStringTable(StringTable.TableData.EF_ITEM_03);
		m_FrameTextLabel.text = StringTable.GetStringTable(StringTable.TableData.EF_ITEM_04);

		// Changing page only redraws the pooled bars over the same list.
		m_BarPageCtrl.UpdateFunc = (page) => { UpdateBar(); };
		m_ScrollBarPanel.BarClickFunc = (bar) => { ClickBar(bar); };

		m_ItemDic = new CompactDictionary<ItemKind, List<InventoryListResponsePacket.Bag>>();
		// Every kind gets a list here, so later m_ItemDic lookups by kind do not miss.
		for (int i = 0; i < (int)ItemKind.MAX; ++i)
		{
			m_ItemDic.Add((ItemKind)i, new List<InventoryListResponsePacket.Bag>());
		}

		m_useNewFilterSort = SortFilterUtil.IsEnableUseNewFilterSort(GameConstants.USE_NEW_SORT_FILTER_MAIL_APPEND);

		m_CatNameDic = new CompactDictionary<ItemKind, string>();
		m_CatNameDic.Add(ItemKind.ALL, StringTable.GetStringTable(StringTable.TableData.EF_ITEM_11));
		m_CatNameDic.Add(ItemKind.USE, StringTable.GetStringTable(StringTable.TableData.EF_ITEM_12));
		m_CatNameDic.Add(ItemKind.WEAPON, StringTable.GetStringTable(StringTable.TableData.EF_ITEM_13));
		m_CatNameDic.Add(ItemKind.CLOTH, StringTable.GetStringTable(StringTable.TableData.EF_ITEM_14));
		m_CatNameDic.Add(ItemKind.COLLECT, StringTable.GetStringTable(StringTable.TableData.EF_ITEM_16));
		m_CatNameDic.Add(ItemKind.AVA_WEAPON, StringTable.GetStringTable(StringTable.TableData.EF_ITEM_04));
		m_CatNameDic.Add(ItemKind.AVA_CLOTH, StringTable.GetStringTable(StringTable.TableData.EF_ITEM_05));
		// SORT_FILTER is offered only when the new sort/filter is enabled, so it can be picked
		// only then.
		if (m_useNewFilterSort)
		{
			m_CatNameDic.Add(ItemKind.SORT_FILTER, StringTable.GetStringTable(StringTable.TableData.FILTER_SORT_12));
		}

		m_SortNameDic = new CompactDictionary<string, SortFilterUtil.SortKind>();
		m_SortNameDic.Add(StringTable.GetStringTable(StringTable.TableData.FILTER_SORT_33), SortFilterUtil.SortKind.OLDER);
		m_SortNameDic.Add(StringTable.GetStringTable(StringTable.TableData.FILTER_SORT_34), SortFilterUtil.SortKind.ALPHABET_ASC);
		m_SortNameDic.Add(StringTable.GetStringTable(StringTable.TableData.FILTER_SORT_35), SortFilterUtil.SortKind.CATEGORY);

		m_WeaponUniqueInfoList = new CompactDictionary<long, CommonUtilBase.WeaponUniqueInfos>();
		m_ClothUniqueInfoList = new CompactDictionary<long, CommonUtilBase.ClothUniqueInfos>();

		// Passed to the sort/filter window and replaced by whatever it returns.
		m_sortFilterSettings = SortFilterUtil.LoadItemSortFilterSettings(SortFilterUtil.ItemSortFilterUI.None);

		m_SelectedList = new List<InventoryListResponsePacket.Bag>();

		ConstElement premium = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.PREMIUM_TICKET_ITEM_NO);
		m_PremiumTicketItemNo = null;
		if (premium != null)
		{
			// Only the first entry of the constant's value is parsed; int.Parse throws if it is
			// not an integer.
			m_PremiumTicketItemNo = int.Parse(premium.value[0]);
		}

		// Created before the bars because UpdateBar and ClickBar drive this detail window.
		m_AttachDetail = AttachItemSelectDetailWindow.Create(this);
		CreateBar();
	}

	IEnumerator Start()
	{
		// Data loading finishes before the pull-downs are filled and focus targets registered.
		yield return Init();
		InitPullDownButton();
		SetFocus();
	}

	/// <summary>
	/// プルダウン系初期化
	/// </summary>
	private void InitPullDownButton()
	{
		InitCategoryPullDownButton();
		InitSortPullDownButton();
	}

	/// <summary>
	/// カテゴリプルダウン初期化処理
	/// </summary>
	private void InitCategoryPullDownButton()
	{
		List<string> rtn = new List<string>();
		foreach (string value in m_CatNameDic.Values)
		{
			rtn.Add(value);
		}

		if (m_PullDownButton != null)
		{
			m_PullDownButton.Init(rtn, CategoryPullDownChange);

			// フィルター画面を開放していたら2回クリックしたら開けるようにしておく
			m_PullDownButton.PermitSameSelect = m_useNewFilterSort;
		}
	}

	/// <summary>
	/// 並び替えプルダウン初期化処理
	/// </summary>
	private void InitSortPullDownButton()
	{
		List<string> rtn = new List<string>();
		foreach (string value in m_SortNameDic.Keys)
		{
			rtn.Add(value);
		}

		m_SortPullDownButton.Init(rtn, delegate(string str)
			{
				// Text not found in m_SortNameDic falls back to OLDER.
				SortFilterUtil.SortKind sortKind = m_SortNameDic.ContainsKey(str) ? m_SortNameDic[str] : SortFilterUtil.SortKind.OLDER;
				ChangeSortKind(sortKind);
			});
		m_SortPullDownButton.PermitSameSelect = false;

		// After this, choosing OLDER does nothing, because ChangeSortKind returns early when the
		// kind is unchanged.
		m_NowSortKind = SortFilterUtil.SortKind.OLDER;
	}

	/// <summary>
	/// 全リストクリア
	/// </summary>
	private void AllListClear()
	{
		// Lets Init run again without duplicating list entries or reusing detail keys.
		foreach (List<InventoryListResponsePacket.Bag> list in m_ItemDic.Values)
		{
			list.Clear();
		}

		m_WeaponUniqueInfoList.Clear();
		m_ClothUniqueInfoList.Clear();
	}

	/// <summary>
	/// リストデータ取得
	/// </summary>
	public IEnumerator Init()
	{
		// Fetches equipment, then inventory, filters and files bags, waits for details, and
		// redraws; the connect dialog is shown throughout.
		InventoryListResponsePacket.Bag[] bags = null;
		int weight = 0;
		int infoCount = 0;

		AllListClear();
		CommonUtilBase.CreateConnectDialog();

		// Fetched first because the filter loop below checks equipped items in m_EQListPacket.
		yield return NetManager.inst.ExchangePacket<EquipListResponsePacket>(
			(r)=>{
				m_EQListPacket = r;
			}, new EquipListRequestPacket());

		// Starts as an empty array so the code below sees zero bags if the callback never assigns
		// one.
		bags = new InventoryListResponsePacket.Bag[0];
		yield return CommonApi.GetInventoryItemListStart(
			(r)=>{
				bags = r.inBag;
				m_FrameLabel.text = r.inBagItemCount + " / " + r.inBagFrameCount;
			});

		// The detail window is hidden when the bag is empty; UpdateBar shows it again and applies
		// its own empty-list rule.
		if (bags.Length <= 0)
		{
			m_AttachDetail.gameObject.SetActive(false);
		}

		// 添付しない選択肢として空のアイテムを先頭に追加
		InventoryListResponsePacket.Bag empty = default(InventoryListResponsePacket.Bag);
		// Each list starts with a default Bag; ClickBar treats its zero numbers as "attach
		// nothing".
		foreach (List<InventoryListResponsePacket.Bag> list in m_ItemDic.Values)
		{
			list.Add(empty);
		}

		if (m_useNewFilterSort)
		{
			// Numbers bags from 1 in inventory order; CreateFilterList passes this index to
			// SortItemInfo, and the loop below assigns the same numbers.
			int index = 1;
			for (int j = 0; j < bags.Length; j++)
			{
				bags[j].index = index;
				bags[j].itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(bags[j].itemNo);
				index++;
			}
		}

		for (int i = 0; i < bags.Length; i++)
		{
			ItemElement element = GlobalResources.GLOBAL_RESOURCES.itemData.find(bags[i].itemNo);
			if (element == null)
			{
				continue;
			}
			// Counted before any exclusion, so the label shows the weight of the whole bag; weight
			// 5 with count 3 adds 15.
			weight += element.weight * bags[i].itemCount;
			bags[i].itemElement = element;
			bags[i].index = i + 1;

			// 装備中のアイテムは添付できない
			if ((element.itemKind == 2) || (element.itemKind == 3))
			{
				// Kinds 2 and 3 are checked against equipped items, kinds 6 and 7 against worn
				// avatar items; matches are skipped.
				if (Array.FindIndex(m_EQListPacket.inEquipItemList, (id)=>{ return id == bags[i].itemUniqueNo; }) >= 0)
				{
					continue;
				}
			}
			else if ((element.itemKind == 6) || (element.itemKind == 7))
			{
				if (Array.FindIndex(m_EQListPacket.avatarItemList, (id)=>{ return id == bags[i].itemUniqueNo; }) >= 0)
				{
					continue;
				}
			}

			// Each remaining check drops the bag: locked, not mail-attachable, wrong trade state,
			// arousal count above zero, monster type above zero, not trade-master, or matching the
			// street stall's premium ticket number.
			if (bags[i].locked)
			{
				continue;
			}
			if (!bags[i].enable_mail_attach)
			{
				continue;
			}
			// In premium mode only tradeState 2 passes; otherwise states above 1 are dropped, so
			// tradeState 2 appears only when m_IsPremium is set.
			if (m_IsPremium)
			{
				if (bags[i].tradeState != 2)
				{
					continue;
				}
			}
			else if (bags[i].tradeState > 1)
			{
				continue;
			}
			if (bags[i].arousal_count.HasValue && (bags[i].arousal_count.Value > 0))
			{
				continue;
			}
			if (bags[i].monster_type > 0)
			{
				continue;
			}
			if (!element.isTradeMaster)
			{
				continue;
			}
			if (StreetStallManager.inst != null)
			{
				int? ticketNo = StreetStallManager.inst.PremiumTicketItemNo;
				if (ticketNo.HasValue && (ticketNo.Value == bags[i].itemNo))
				{
					continue;
				}
			}

			// 既に選択済みのアイテムは除外
			if (m_SelectItems != null)
			{
				bool isSelected = false;
				// Matches by unique number against the caller's already-chosen items.
				for (int n = 0; n < m_SelectItems.Length; n++)
				{
					if (m_SelectItems[n].itemUniqueNo == bags[i].itemUniqueNo)
					{
						isSelected = true;
					}
				}
				if (isSelected)
				{
					continue;
				}
			}

			// Every surviving bag goes into ALL; kinds outside 1, 2, 3, 4, 6 and 7 appear only
			// there.
			m_ItemDic[ItemKind.ALL].Add(bags[i]);
			if (element.itemKind == 1)
			{
				m_ItemDic[ItemKind.USE].Add(bags[i]);
			}
			else if (element.itemKind == 2)
			{
				m_ItemDic[ItemKind.WEAPON].Add(bags[i]);
				// infoCount counts the detail fetches started; each callback adds one entry, which
				// the wait loop below counts.
				StartCoroutine(CommonUtil.GetWeaponUniqueInfo(bags[i], (wp) => m_WeaponUniqueInfoList.Add(wp.wepPacket.inUniqueNo, wp)));
				++infoCount;
			}
			else if (element.itemKind == 3)
			{
				m_ItemDic[ItemKind.CLOTH].Add(bags[i]);
				StartCoroutine(CommonUtil.GetClothUniqueInfo(bags[i], (ct) => m_ClothUniqueInfoList.Add(ct.clothPacket.inUniqueNo, ct)));
				++infoCount;
			}
			else if (element.itemKind == 4)
			{
				m_ItemDic[ItemKind.COLLECT].Add(bags[i]);
			}
			else if (element.itemKind == 6)
			{
				m_ItemDic[ItemKind.AVA_WEAPON].Add(bags[i]);
			}
			else if (element.itemKind == 7)
			{
				m_ItemDic[ItemKind.AVA_CLOTH].Add(bags[i]);
			}
		}

		m_WeightLabel.GetComponent<UILabel>().text = weight + " / " + PlayerController.inst.playerStatus.maxWeight;

		// 武器/防具の詳細情報の取得を待つ
		while (m_WeaponUniqueInfoList.Count + m_ClothUniqueInfoList.Count < infoCount)
		{
			yield return null;
		}

		// m_SelectedList now refers to the same list object stored in m_ItemDic for the current
		// kind.
		m_SelectedList = m_ItemDic[m_NowDispKind];
		// If SORT_FILTER was the active view when Init re-runs, the filtered list is rebuilt and
		// the label restored.
		if (m_useNewFilterSort && (m_NowDispKind == ItemKind.SORT_FILTER))
		{
			CreateFilterList();
			m_PullDownButton.ButtonLabel.text = SortFilterUtil.GetCategoryLabelText(m_sortFilterSettings);
		}
		m_BarPageCtrl.CalcMaxPage(m_SelectedList.Count, MAX_BAR_COUNT);

		UpdateBar();

		// Shows the preselected item in the detail window, or puts it in off mode when there is
		// none.
		if (m_SelectItem.HasValue)
		{
			m_AttachDetail.SetInfo(m_SelectItem.Value);
		}
		else
		{
			m_AttachDetail.SetOffMode();
		}

		CommonUtilBase.DeleteConnectDialog();
	}
	
	/// <summary>
	/// バーを作成
	/// </summary>
	private void CreateBar()
	{
		// Bars stay inactive until UpdateBar fills them; each is made draggable with the scroll
		// panel.
		for (int i = 0; i < MAX_BAR_COUNT; i++)
		{
			AttachItemBar bar1 = CommonApiBase.CreatePreUI(m_BarPrefab,
			                                               m_ScrollBarPanel.BarRoot.transform).
				GetComponent<AttachItemBar>();
			UIDragPanelContents contents = bar1.gameObject.AddComponent<UIDragPanelContents>();
			contents.draggablePanel = m_ScrollBarPanel.draggablePanel;
			m_ScrollBarPanel.AddBar(bar1.gameObject);
			bar1.gameObject.SetActive(false);
			m_BarList.Add(bar1);
		}
		m_ScrollBarPanel.BarRoot.Reposition();
	}

	/// <summary>
	/// バー更新
	/// </summary>
	private void UpdateBar()
	{
		// Redraws re-show the detail window, which SortFilterClick and the empty-list branch may
		// have hidden.
		if (!m_AttachDetail.gameObject.activeInHierarchy)
		{
			m_AttachDetail.gameObject.SetActive(true);
		}

		// First list index for the page: page 2 gives 10, so bars show entries 10 to 19.
		int dispIndex = (m_BarPageCtrl.NowPage - 1) * MAX_BAR_COUNT;
		var list = m_SelectedList;
		for (int i = 0; i < MAX_BAR_COUNT; i++)
		{
			int list_idx = dispIndex + i;
			if (list_idx >= list.Count)
			{
				// Only the first bar on page 1 reaches the else branch, which happens only when
				// the current list has no entries at all.
				if (list_idx != 0)
				{
					m_BarList[i].gameObject.SetActive(false);
				}
				else
				{
					// 一覧が空の時は選択できないバーを表示する
					m_BarList[i].gameObject.SetActive(true);
					m_BarList[i].SetOffMode();
					m_AttachDetail.gameObject.SetActive(false);
				}
				continue;
			}
			m_BarList[i].gameObject.SetActive(true);

			InventoryListResponsePacket.Bag bag = list[list_idx];
			ItemElement element = GlobalResources.GLOBAL_RESOURCES.itemData.find(bag.itemNo);
			// Set before the element check so ClickBar can read the bag even when the item data is
			// not found.
			m_BarList[i].SetBag(list[list_idx]);
			if (element == null)
			{
				continue;
			}
			m_BarList[i].SetLabel(element.jpName, string.Empty);
			// Pooled bars are reused, so marks are reset on every redraw.
			m_BarList[i].SetRegisterMark(false, false, new Color32(255, 0, 0, 255), new Color32(0, 0, 0, 255));
			if ((element.itemKind == 2) || (element.itemKind == 3))
			{
				// The equip mark takes priority over the shortcut mark.
				bool isEquip = Array.FindIndex(m_EQListPacket.inEquipItemList, (id)=>{ return id == bag.itemUniqueNo; }) >= 0;
				bool isShortCut = (element.isShortCut > 0) && ShortCutManager.m_inst.myCharaShortcut.IsShortCut(bag.itemUniqueNo);
				if (isEquip)
				{
					m_BarList[i].SetEquipMark(isEquip, "EQUIP", Color.red, Color.black);
				}
				else
				{
					m_BarList[i].SetEquipMark(isShortCut, "SHORTCUT", new Color32(0, 200, 255, 255), new Color32(0, 0, 255, 255));
				}

				if (element.itemKind == 2)
				{
					// The indexer needs the entry Init waited for; a weapon without one would fail
					// here.
					m_BarList[i].SetWeaponInfo(m_WeaponUniqueInfoList[bag.itemUniqueNo]);
				}
				else
				{
					m_BarList[i].SetArmorInfo(m_ClothUniqueInfoList[bag.itemUniqueNo]);
				}
			}
			else if ((element.itemKind == 6) || (element.itemKind == 7))
			{
				bool isEquipAvatar = Array.FindIndex(m_EQListPacket.avatarItemList, (id)=>{ return id == bag.itemUniqueNo; }) >= 0;
				m_BarList[i].SetEquipMark(isEquipAvatar, "EQUIP", Color.red, Color.black);
			}
			else if ((element.itemKind == 1) && (element.isShortCut > 0))
			{
				bool isShortCut = ShortCutManager.m_inst.myCharaShortcut.IsShortCut(bag.itemUniqueNo);
				m_BarList[i].SetEquipMark(isShortCut, "SHORTCUT", new Color32(0, 200, 255, 255), new Color32(0, 0, 255, 255));
			}
			else
			{
				m_BarList[i].SetEquipMark(false, string.Empty, Color.white, Color.white);
			}

			// 選択中のアイテム(未選択なら先頭のアイテム)を選択状態にする
			if ((m_SelectItem == null) || (m_SelectItem.Value.itemUniqueNo == bag.itemUniqueNo))
			{
				ClickBar(m_BarList[i].gameObject);
			}
			else
			{
				m_BarList[i].ChangeColor(false);
			}
		}

		m_ScrollBarPanel.ScrollReset();
	}

	/// <summary>
	/// カテゴリ変更
	/// </summary>
	private void ChangeCategory(ItemKind kind)
	{
		// Reselecting the current kind keeps the page; SORT_FILTER is entered through
		// CategoryPullDownChange instead.
		if (m_NowDispKind == kind)
		{
			return;
		}

		m_NowDispKind = kind;

		// The page count is computed from the new kind's list before it is sorted with the current
		// sort kind.
		m_BarPageCtrl.CalcMaxPage(m_ItemDic[m_NowDispKind].Count, MAX_BAR_COUNT);
		m_BarPageCtrl.NowPage = 1;
		m_SelectedList = m_ItemDic[m_NowDispKind];
		SortFilterUtil.ExecSortItem(ref m_SelectedList, m_NowSortKind);
		
		UpdateBar();
	}

	/// <summary>
	/// ソート変更
	/// </summary>
	private void ChangeSortKind(SortFilterUtil.SortKind kind)
	{
		if (kind == m_NowSortKind)
		{
			return;
		}

		// Sorting does not change the count, so the page count can be taken first.
		m_BarPageCtrl.CalcMaxPage(m_SelectedList.Count, MAX_BAR_COUNT);
		m_BarPageCtrl.NowPage = 1;
		SortFilterUtil.ExecSortItem(ref m_SelectedList, kind);

		m_NowSortKind = kind;

		UpdateBar();
	}

	/// <summary>
	/// バー選択
	/// </summary>
	private void ClickBar(GameObject obj)
	{
		AttachItemBar bar = obj.GetComponent<AttachItemBar>();
		if (bar == null)
		{
			return;
		}

		if (bar.IsOffMode)
		{
			return;
		}

		InventoryListResponsePacket.Bag bag = bar.Bag;
		// The leading empty entry has zero numbers, so picking it finishes with no item and count
		// 0.
		if ((bag.itemUniqueNo <= 0) || (bag.itemNo <= 0))
		{
			AttachSelect(new InventoryListResponsePacket.Bag?(), 0);
			return;
		}
		
		// Only one bar is highlighted at a time.
		if (m_SelectBar != null)
		{
			m_SelectBar.ChangeColor(false);
		}
		
		bar.ChangeColor(true);
		m_SelectItem = bar.Bag;
		m_SelectBar = bar;
		m_AttachDetail.SetInfo(bar.Bag);
	}

	/// <summary>
	/// 選択.
	/// </summary>
	public override void OnChildClick(GameObject component)
	{
		var name=component.name;
		// Only the close button is handled; other child clicks are ignored.
		if (name == "UN_CLOSE_BUTTON")
		{
			m_Result(GameConstants.WindowResult.Cancel, null, 0);
			// The detail window is a separate object and is destroyed explicitly along with this
			// one.
			DestroyImmediate(m_AttachDetail.gameObject);
			DestroyImmediate(this.gameObject);
		}
	}

	/// <summary>
	/// 戻るキー
	/// </summary>
	public override void OnBackKey()
	{
		m_Result(GameConstants.WindowResult.Cancel, null, 0);
		DestroyImmediate(m_AttachDetail.gameObject);
		DestroyImmediate(this.gameObject);
	}

	/// <summary>
	/// 選択 
	/// </summary>
	public void AttachSelect(InventoryListResponsePacket.Bag? bag, int selectNum)
	{
		// The result goes out first, then the ticket callback, then both windows are destroyed.
		m_Result(GameConstants.WindowResult.OK, bag, selectNum);

		if (m_UsePreTicket != null){
			// usetype is 1 when premium mode picks an item and the preselected item was not
			// premium, -1 when that case does not hold but the preselected item was premium, else
			// 0; premium mode picking nothing with a premium preselection gives -1.
			bool premium = m_IsPremium && bag.HasValue;

			int usetype = 0;
			if(premium){
				if(!m_IsBaseItemPremium){
					usetype = 1;
				}
			} else if(m_IsBaseItemPremium){
				usetype = -1;
			}

			m_UsePreTicket.Invoke(usetype);
		}
		
		DestroyImmediate(m_AttachDetail.gameObject);
		DestroyImmediate(this.gameObject);
	}

	/// <summary>
	/// フィルタソート変更.
	/// </summary>
	private void ChangeSortFilter(ItemSortFilterWindow.SortFilterSettings settings)
	{
		// Keeps the returned settings so the next open of the filter window and any Init re-run
		// use them.
		m_sortFilterSettings = settings;

		// 選択一覧を更新
		CreateFilterList();

		// 名前変更
		m_PullDownButton.ButtonLabel.text = SortFilterUtil.GetCategoryLabelText(m_sortFilterSettings);
		// 表示カテゴリ変更
		m_BarPageCtrl.CalcMaxPage(m_SelectedList.Count, MAX_BAR_COUNT);
		m_BarPageCtrl.NowPage = 1;

		// ソート実行
		SortFilterUtil.ExecSortItem(ref m_SelectedList, m_NowSortKind);
		// 内容を更新
		UpdateBar();
	}
	
	/// <summary>
	/// ソート/フィルタウィンドウ.
	/// </summary>
	public void SortFilterClick()
	{
		// Both windows are hidden while the filter window is open and reshown in its callback.
		GameObject gmbBack = this.gameObject;
		if (gmbBack != null)
		{
			gmbBack.SetActive(false);
		}
		if (m_AttachDetail != null)
		{
			m_AttachDetail.gameObject.SetActive(false);
		}

		ItemSortFilterWindow.CreateNameSearch(delegate(ItemSortFilterWindow.SortFilterSettings ret)
		{
			if (gmbBack != null)
			{
				gmbBack.SetActive(true);
			}
			if (m_AttachDetail != null)
			{
				m_AttachDetail.gameObject.SetActive(true);
			}
			ChangeSortFilter(ret);

		}, m_sortFilterSettings, SortFilterUtil.ItemSortFilterUI.None);
	}

	/// <summary>
	/// ソート/フィルタ処理で利用するリストを作り直す
	/// </summary>
	private void CreateFilterList()
	{
		// ソート処理で利用する可能性があるので念のため作り直す
		List<SortFilterUtil.SortItemInfo> filterSortList = new List<SortFilterUtil.SortItemInfo>();
		foreach (InventoryListResponsePacket.Bag bag1 in m_ItemDic[ItemKind.ALL])
		{
			// Skips the empty entry, whose itemNo is 0, so only real bags are filtered and sorted.
			if (bag1.itemNo == 0) { continue; }
			filterSortList.Add( new SortFilterUtil.SortItemInfo(bag1.index, bag1.itemElement, bag1));
		}
		SortFilterUtil.ExecFilterSort(ref filterSortList, m_sortFilterSettings);

		m_SelectedList = new List<InventoryListResponsePacket.Bag>();
		foreach (var filterSort in filterSortList)
		{
			// Entries whose metadata is not a Bag are dropped.
			InventoryListResponsePacket.Bag? bag1 = filterSort.metaData as InventoryListResponsePacket.Bag?;
			if (!bag1.HasValue) { continue; }
			m_SelectedList.Add(bag1.Value);
		}
		// The empty "attach nothing" entry is put back at the front of the rebuilt list.
		m_SelectedList.Insert(0, default(InventoryListResponsePacket.Bag));
	}
	
	private void SetFocus()
	{
		// The cancel key moves focus to the close button, the parent of its label.
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, gameObject);
		m_FocusCom.onCancelKeyAction = () =>
		{
			m_FocusCom.SelectObject(m_CloseButtonLabel.transform.parent.gameObject, false);
		};
	}

	/// <summary>
	/// フォーカスオブジェクトリストを取得
	/// </summary>
	public List<GameObject> GetFocusObjList()
	{
		// Focus order: category pull-down, bars, paging controls, close button, then the detail
		// window.
		List<GameObject> rtn = new List<GameObject>();
		rtn.AddRange(m_PullDownButton.GetFocusObjList());
		foreach (AttachItemBar bar in m_BarList)
		{
			rtn.Add(bar.gameObject);
		}
		rtn.AddRange(m_BarPageCtrl.GetFocusObjList());
		rtn.Add(m_CloseButtonLabel.transform.parent.gameObject);
		rtn.AddRange(m_AttachDetail.GetFocusObjList());
		return rtn;
	}

	/// <summary>
	/// カテゴリプルダウン変更
	/// </summary>
	private void CategoryPullDownChange(string str)
	{
		// Text that matches no category falls back to ALL.
		ItemKind itemKind = ItemKind.ALL;
		foreach (KeyValuePair<ItemKind, string> iter in m_CatNameDic.GetEnumerable())
		{
			if (iter.Value == str)
			{
				itemKind = iter.Key;
				break;
			}
		}

		// ソート/フィルタの時はウィンドウを開く
		if (this.m_useNewFilterSort && (itemKind == ItemKind.SORT_FILTER))
		{
			// The kind is set without calling ChangeCategory; the list is rebuilt when the filter
			// window returns through ChangeSortFilter.
			m_NowDispKind = itemKind;
			SortFilterClick();
			return;
		}
		
		ChangeCategory(itemKind);
	}

}
