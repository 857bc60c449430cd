/*
 * Shows a two-pane picker: the left pane lists equippable items from the bag or the warehouse, and
 * the right pane lists the items chosen to carry, up to CARRY_ITEM_MAX. Create builds the UI and
 * seeds the carry list. Start loads settings, waits for LoadPacket to fetch inventory, garage and
 * equip data, builds the bars, then draws both panes through ItemBarUpdate, which every later
 * change also calls. Clicks go through OnChildClick into OnClickTask, guarded by a flag. One
 * button passes the carry list to the result callback, while another button and the back key pass
 * null; each of these then destroys the window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WvWPrepareItemSelectWindow : UiPanelControl
{
	/// <summary>
	/// Source of the left pane: BAG reads m_MyItemList and WAREHOUSE reads m_GarageItemList, and
	/// each keeps its own sort/filter settings.
	/// </summary>
	public enum BAG_KIND
	{
		BAG,
		WAREHOUSE,
	}

	/// <summary>
	/// Values double as indexes into m_CategoryConvert, so their order must match that array;
	/// NUM_MAX has no entry there and CreatePageItemList treats it like ALL.
	/// </summary>
	private enum CATEGORY
	{
		ALL,
		WEAPON,
		ARMOR,
		AVATAR_WEAPON,
		AVATAR_ARMOR,
		SORT_FILTER,
		NUM_MAX,
	}

	/// <summary>
	/// Detail mode for every bar; STATUS passes true to SwitchStatusDetail and BASIC passes false.
	/// </summary>
	private enum EQUIP_INFO
	{
		BASIC,
		STATUS,
	}

	/// <summary>
	/// Links a pull-down entry to the item kind that CreatePageItemList compares with
	/// ItemElement.itemKind, and to the display text that the pull-down callback matches on.
	/// </summary>
	private struct CategoryConvert
	{
		public CATEGORY category;

		public ItemElementBase.NewItemKind itemElemKind;

		public string name;

		public CategoryConvert(CATEGORY _category, ItemElementBase.NewItemKind _itemElemKind, string _name)
		{
			category = _category;
			itemElemKind = _itemElemKind;
			name = _name;
		}
	}

	[SerializeField]
	private UILabel m_LeftTitleLabel;

	[SerializeField]
	private UILabel m_MsgLabel;

	[SerializeField]
	private UILabel m_OKButtonLabel;

	[SerializeField]
	private UILabel m_BackButtonLabel;

	[SerializeField]
	private UILabel m_RightTitleLabel;

	[SerializeField]
	private GameObject m_OKButton;

	[SerializeField]
	private UILabel m_BagNameLabel;

	[SerializeField]
	private UILabel m_BagButtonLabel;

	[SerializeField]
	private UILabel m_CategoryNameLabel;

	[SerializeField]
	private UILabel m_CategoryButtonLabel;

	[SerializeField]
	private PullDownListButton m_PullDownButton;

	[SerializeField]
	private UILabel m_EquipInfoNameLabel;

	[SerializeField]
	private UILabel m_EquipInfoButtonLabel;

	[SerializeField]
	private ScrollBarPanel_lambda m_BagBarScrollPanel;

	[SerializeField]
	private ScrollBarPanel_lambda m_MatBarScrollPanel;

	[SerializeField]
	private BarPageControl m_BarPageCtrl;

	[SerializeField]
	private UISlicedSprite m_OKButtonSprite;

	/// <summary>
	/// Number of bag bars created in Start; ItemBarUpdate uses the bar count as the page size.
	/// </summary>
	private readonly int PAGE_MAX_BAR;

	private readonly string BAG_BAR_NAME;

	private readonly string MAT_BAR_NAME;

	private readonly string WORD_BAR_NAME;

	private readonly string RES_PATH;

	private List<ItemBarBase> m_BagBarList;

	private List<ItemBarBase> m_MaterialBarList;

	/// <summary>
	/// Starts at 20 and is replaced in Start by the constant-table value when one exists; it caps
	/// the carry list and sets how many carry bars are built.
	/// </summary>
	private int CARRY_ITEM_MAX;

	private EquipListResponsePacket m_EquipListPacket;

	private List<InventoryListResponsePacket.Bag> m_MyItemList;

	private List<InventoryListResponsePacket.Bag> m_GarageItemList;

	/// <summary>
	/// Keyed by itemUniqueNo and filled in LoadPacket for items of itemKind 2; ItemBarUpdate looks
	/// entries up here to show per-item detail.
	/// </summary>
	private CompactDictionary<long, ItemInfoWeaponResponsePacket> m_WeaponIndividualInfo;

	/// <summary>
	/// Same as the weapon table, but for items of itemKind 3.
	/// </summary>
	private CompactDictionary<long, ItemInfoClothingResponsePacket> m_ArmorIndividualInfo;

	/// <summary>
	/// True while OnClickTask runs, including while it waits on a message box, so clicks during
	/// that time are dropped.
	/// </summary>
	private bool m_isUpdateTask;

	private BAG_KIND m_BagKind;

	private CATEGORY m_CategoryKind;

	private EQUIP_INFO m_EquipInfoKind;

	private CategoryConvert[] m_CategoryConvert;

	/// <summary>
	/// Holds every item that passes the current filter, not only one page; ItemBarUpdate slices it
	/// by page offset.
	/// </summary>
	private List<InventoryListResponsePacket.Bag> m_PageItemList;

	/// <summary>
	/// The carry list; OnClickTask adds and removes entries here, and the same list object is
	/// handed to m_Result on confirm.
	/// </summary>
	private List<InventoryListResponsePacket.Bag> m_MaterialPageItemList;

	private ItemSortFilterWindow.SortFilterSettings m_bagSortFilterSettings;

	private ItemSortFilterWindow.SortFilterSettings m_garageSortFilterSettings;

	private Action<List<InventoryListResponsePacket.Bag>> m_Result;

	private UIFocusableComponent m_FocusCom;

	/// <summary>
	/// Only fallbacks live here: CARRY_ITEM_MAX is overwritten in Start, and the bar names identify
	/// bars when clicks are dispatched by object name.
	/// </summary>
	public WvWPrepareItemSelectWindow()
	{
		PAGE_MAX_BAR = 10;
		BAG_BAR_NAME = Module.gxm<string>(3154391777u);
		MAT_BAR_NAME = Module.gxn<string>(989011017u);
		WORD_BAR_NAME = Module.gxm<string>(4074219194u);
		RES_PATH = Module.gxm<string>(3957175103u);
		CARRY_ITEM_MAX = 20;
	}

	/// <summary>
	/// Awake does not create the carry list, so this method must supply it before ItemBarUpdate
	/// reads it; it copies the caller's list so adding or removing entries leaves the original list
	/// unchanged.
	/// </summary>
	public static WvWPrepareItemSelectWindow Create(Action<List<InventoryListResponsePacket.Bag>> result, List<InventoryListResponsePacket.Bag> carryItemList)
	{
		WvWPrepareItemSelectWindow component = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, Module.gxo<string>(2940036944u)).GetComponent<WvWPrepareItemSelectWindow>();
		component.m_MaterialPageItemList = new List<InventoryListResponsePacket.Bag>(carryItemList);
		component.m_Result = result;
		return component;
	}

	/// <summary>
	/// Creates every container that Start and LoadPacket fill, and hooks the page control so each
	/// page change redraws through ItemBarUpdate.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		m_MaterialBarList = new List<ItemBarBase>();
		m_BagBarList = new List<ItemBarBase>();
		m_MyItemList = new List<InventoryListResponsePacket.Bag>();
		m_GarageItemList = new List<InventoryListResponsePacket.Bag>();
		m_bagSortFilterSettings = new ItemSortFilterWindow.SortFilterSettings();
		m_garageSortFilterSettings = new ItemSortFilterWindow.SortFilterSettings();
		m_WeaponIndividualInfo = new CompactDictionary<long, ItemInfoWeaponResponsePacket>();
		m_ArmorIndividualInfo = new CompactDictionary<long, ItemInfoClothingResponsePacket>();
		m_PageItemList = new List<InventoryListResponsePacket.Bag>();
		m_BarPageCtrl.NowPage = 1;
		m_BarPageCtrl.UpdateFunc = delegate
		{
			ItemBarUpdate();
		};
	}

	/// <summary>
	/// Destroys both bar sets and the window; every exit path calls m_Result first, then this.
	/// </summary>
	private void Delete()
	{
		m_BagBarScrollPanel.AllBarDestroy();
		m_MatBarScrollPanel.AllBarDestroy();
		m_BagBarList = null;
		m_MaterialBarList = null;
		UnityEngine.Object.Destroy(base.gameObject);
	}

	/// <summary>
	/// Order matters here: labels and saved sort settings come first, then LoadPacket must finish
	/// before bars are built, and ItemBarUpdate and SetFocus both need the bars to exist.
	/// </summary>
	private IEnumerator Start()
	{
		int? carryItemMax = GlobalResources.GLOBAL_RESOURCES.constData.GetIntValueTry(Module.gxl<string>(3567359985u));
		// A missing constant leaves the limit at 20.
		CARRY_ITEM_MAX = carryItemMax.HasValue ? carryItemMax.Value : 20;
		// Gives each button's parent object a UiComponentControl whose panelControll points back
		// to this panel.
		m_OKButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_BackButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_BagButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_EquipInfoButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_LeftTitleLabel.text = StringTable.GetStringTable((StringTable.TableData)4071);
		m_RightTitleLabel.text = StringTable.GetStringTable((StringTable.TableData)4072);
		// The message text is formatted with the resolved carry limit, so the limit must be set
		// before this line runs.
		m_MsgLabel.text = string.Format(StringTable.GetStringTable((StringTable.TableData)4073), CARRY_ITEM_MAX);
		m_OKButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)3);
		m_BackButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)1);
		m_BagNameLabel.text = StringTable.GetStringTable((StringTable.TableData)1626);
		m_BagButtonLabel.text = GetStringSelectBagKind(m_BagKind);
		m_CategoryNameLabel.text = StringTable.GetStringTable((StringTable.TableData)1690);
		m_EquipInfoNameLabel.text = StringTable.GetStringTable((StringTable.TableData)1700);
		m_EquipInfoButtonLabel.text = GetStringSelectEquipInfoKind(EQUIP_INFO.BASIC);
		// All kind filters are switched on, so the first SORT_FILTER selection hides nothing by
		// kind while the saved sort settings still apply.
		m_bagSortFilterSettings = SortFilterUtil.LoadItemSortFilterSettings(SortFilterUtil.ItemSortFilterUI.Bag);
		m_bagSortFilterSettings.SetFilterAllON();
		m_garageSortFilterSettings = SortFilterUtil.LoadItemSortFilterSettings(SortFilterUtil.ItemSortFilterUI.GarageDrawer);
		m_garageSortFilterSettings.SetFilterAllON();
		yield return LoadPacket();
		// Bars are built only once; the callback replaces the empty list that Awake created with
		// the built bars.
		if (m_BagBarList.Count == 0)
		{
			m_BagBarScrollPanel.CreateAndSetBar<ItemBarBase>(delegate(ItemBarBase bar, int idx)
			{
				bar.gameObject.name = BAG_BAR_NAME;
			}, delegate(List<ItemBarBase> list)
			{
				m_BagBarList = list;
			}, PAGE_MAX_BAR, RES_PATH, this);
		}
		if (m_MaterialBarList.Count == 0)
		{
			// Carry bars get MAT_BAR_NAME, which OnClickTask matches to route their clicks, and
			// one bar is built per carry slot.
			m_MatBarScrollPanel.CreateAndSetBar<ItemBarBase>(delegate(ItemBarBase bar, int idx)
			{
				bar.gameObject.name = MAT_BAR_NAME;
			}, delegate(List<ItemBarBase> list)
			{
				m_MaterialBarList = list;
			}, CARRY_ITEM_MAX, RES_PATH, this);
		}
		GenerateCategoryPullDownButton();
		ItemBarUpdate();
		SetFocus();
	}

	/// <summary>
	/// Ignores the click while an earlier click task is still running.
	/// </summary>
	public override void OnChildClick(GameObject component)
	{
		if (!m_isUpdateTask)
		{
			StartCoroutine(OnClickTask(component));
		}
	}

	/// <summary>
	/// Dispatches on the clicked object's name. The flag stays set for the whole task and is
	/// cleared at the end, whichever branch ran.
	/// </summary>
	private IEnumerator OnClickTask(GameObject component)
	{
		m_isUpdateTask = true;
		string name = component.name;
		if (name == Module.gxl<string>(3066065892u))
		{
			m_Result(m_MaterialPageItemList);
			Delete();
		}
		else if (name == Module.gxp<string>(425458979u))
		{
			m_Result(null);
			Delete();
		}
		else if (name == Module.gxo<string>(2214334004u))
		{
			// Toggles between the two sources; UpdateBagKindDetail resets to page 1 and redraws.
			if (m_BagKind == BAG_KIND.BAG)
			{
				UpdateBagKindDetail(BAG_KIND.WAREHOUSE);
			}
			else
			{
				UpdateBagKindDetail(BAG_KIND.BAG);
			}
		}
		else if (name == Module.gxn<string>(2283488258u))
		{
			// Toggles the detail mode of all visible bars.
			if (m_EquipInfoKind == EQUIP_INFO.BASIC)
			{
				UpdateEquipInfoDetail(EQUIP_INFO.STATUS);
			}
			else
			{
				UpdateEquipInfoDetail(EQUIP_INFO.BASIC);
			}
		}
		else if (name == Module.gxl<string>(73716594u))
		{
			ItemBarBase selectBar = component.GetComponent<ItemBarBase>();
			yield return CommonUtilBase.StartCoroutine(SelectBagBar(selectBar));
		}
		else if (name == MAT_BAR_NAME)
		{
			ItemBarBase materialBar = component.GetComponent<ItemBarBase>();
			// Placeholder bars have IsNoneBar set and are ignored.
			if (materialBar != null && !materialBar.IsNoneBar)
			{
				// An item that is currently equipped must stay in the carry list, so a message is
				// shown and nothing is removed.
				if (CommonUtil.CheckEquip(m_EquipListPacket, materialBar.ItemInfo.itemUniqueNo))
				{
					yield return CommonApiBase.MessageBoxStart(StringTable.GetStringTable((StringTable.TableData)4075), true);
				}
				else
				{
					// Once the item is removed, CreatePageItemList no longer hides it, so it
					// appears again in the left pane.
					m_MaterialPageItemList.Remove(materialBar.ItemInfo);
					ItemBarUpdate();
				}
			}
		}
		m_isUpdateTask = false;
	}

	/// <summary>
	/// The carry limit is checked before CheckBringing, so a full list shows the limit message even
	/// for an item that could not be carried anyway.
	/// </summary>
	private IEnumerator SelectBagBar(ItemBarBase selectBar)
	{
		if (selectBar != null && !selectBar.IsNoneBar)
		{
			if (m_MaterialPageItemList.Count < CARRY_ITEM_MAX)
			{
				if (CheckBringing(selectBar.ItemInfo))
				{
					m_MaterialPageItemList.Add(selectBar.ItemInfo);
					ItemBarUpdate();
				}
				else
				{
					// The message box gets an empty callback and only waits to be closed.
					yield return CommonApiBase.MessageBoxStart(delegate
					{
					}, StringTable.GetStringTable((StringTable.TableData)4078), StringTable.GetStringTable((StringTable.TableData)4079), true);
				}
			}
			else
			{
				yield return CommonApiBase.MessageBoxStart(StringTable.GetStringTable((StringTable.TableData)4076), true);
			}
		}
	}

	/// <summary>
	/// Returns true only when the item data exists, the player's job tree allows it, and the
	/// binding and level rules below pass.
	/// </summary>
	private bool CheckBringing(InventoryListResponsePacket.Bag BringItem)
	{
		ItemElement itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(BringItem.itemNo);
		if (itemElement == null)
		{
			return false;
		}
		PlayerStatus playerStatus = PlayerController.inst.playerStatus;
		// A missing arousal count is treated as 0.
		byte num = BringItem.arousal_count.HasValue ? BringItem.arousal_count.Value : ((byte)0);
		if (!itemElement.CheckEquipJobAllTree(playerStatus.featureNo))
		{
			return false;
		}
		// Bound to another character: it is refused if it was ever aroused, or if the player's
		// level is below equipLv.
		if (BringItem.released_character_no != 0 && BringItem.released_character_no != playerStatus.charaNo)
		{
			if (num > 0)
			{
				return false;
			}
			if (playerStatus.level < itemElement.equipLv)
			{
				return false;
			}
		}
		// A type binding to another character always refuses the item.
		if (BringItem.type_release_character_no != 0 && BringItem.type_release_character_no != playerStatus.charaNo)
		{
			return false;
		}
		// The level check applies when the item is unbound or bound elsewhere. For an item bound
		// to this character it is skipped: for example, released_character_no equal to charaNo
		// with equipLv 50 at level 10 still returns true.
		if (BringItem.released_character_no == 0 && itemElement.equipLv > playerStatus.level)
		{
			return false;
		}
		return true;
	}

	public override void OnBackKey()
	{
		m_Result(null);
		Delete();
	}

	/// <summary>
	/// Rebuilds the filtered list, fills the current page of bag bars, fills the carry bars from
	/// the bottom up, adds placeholders, then reapplies the detail mode.
	/// </summary>
	private void ItemBarUpdate()
	{
		m_PageItemList.Clear();
		m_PageItemList = CreatePageItemList();
		// With 10 bars on page 3, the offset is 20, so bars 0–9 show items 20–29; bars past the
		// end of the list are hidden.
		int pageOffset = (m_BarPageCtrl.NowPage - 1) * m_BagBarList.Count;
		for (int i = 0; i < m_BagBarList.Count; i++)
		{
			int itemIndex = i + pageOffset;
			if (m_PageItemList.Count > itemIndex)
			{
				InventoryListResponsePacket.Bag bag = m_PageItemList[itemIndex];
				ItemElement itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(bag.itemNo);
				m_BagBarList[i].gameObject.SetActive(true);
				ItemInfoWeaponResponsePacket weaponInfo = null;
				ItemInfoClothingResponsePacket clothInfo = null;
				// Stored weapon or armor info gives the detailed bar; any other item, or one
				// missing from both tables, gets a plain bar.
				if (itemElement.itemKind == 2 && m_WeaponIndividualInfo.TryGetValue(bag.itemUniqueNo, out weaponInfo))
				{
					m_BagBarList[i].SetWeaponUniqueInfo(m_PageItemList[itemIndex], weaponInfo);
				}
				else if (itemElement.itemKind == 3 && m_ArmorIndividualInfo.TryGetValue(bag.itemUniqueNo, out clothInfo))
				{
					m_BagBarList[i].SetClothUniqueInfo(m_PageItemList[itemIndex], clothInfo);
				}
				else
				{
					m_BagBarList[i].NormalMode();
					m_BagBarList[i].SetItem(m_PageItemList[itemIndex]);
				}
			}
			else
			{
				m_BagBarList[i].gameObject.SetActive(false);
			}
		}
		// If bar 0 is hidden, this page has no items, so bar 0 is shown in its no-item state
		// instead of leaving the pane blank.
		if (!m_BagBarList[0].gameObject.activeSelf)
		{
			m_BagBarList[0].gameObject.SetActive(true);
			m_BagBarList[0].NoItemMode();
		}
		// Recomputes the page count from the filtered total.
		m_BarPageCtrl.CalcMaxPage(m_PageItemList.Count, m_BagBarList.Count);
		// Carry item 0 goes to the last bar. With 20 bars, item 0 lands on bar 19 and item 1 on
		// bar 18, so the list grows upward from the bottom.
		for (int barIndex = m_MaterialBarList.Count - 1; barIndex >= 0; barIndex--)
		{
			int carryIndex = m_MaterialBarList.Count - 1 - barIndex;
			if (m_MaterialPageItemList.Count > carryIndex)
			{
				InventoryListResponsePacket.Bag bag = m_MaterialPageItemList[carryIndex];
				ItemElement itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(bag.itemNo);
				m_MaterialBarList[barIndex].gameObject.SetActive(true);
				m_MaterialBarList[barIndex].NormalMode();
				m_MaterialBarList[barIndex].SetItem(m_MaterialPageItemList[carryIndex]);
				ItemInfoWeaponResponsePacket weaponInfo = null;
				ItemInfoClothingResponsePacket clothInfo = null;
				if (itemElement.itemKind == 2)
				{
					if (m_WeaponIndividualInfo.TryGetValue(bag.itemUniqueNo, out weaponInfo))
					{
						m_MaterialBarList[barIndex].SetWeaponUniqueInfo(m_MaterialPageItemList[carryIndex], weaponInfo);
					}
				}
				else if (itemElement.itemKind == 3 && m_ArmorIndividualInfo.TryGetValue(bag.itemUniqueNo, out clothInfo))
				{
					m_MaterialBarList[barIndex].SetClothUniqueInfo(m_MaterialPageItemList[carryIndex], clothInfo);
				}
				// The mark shows on carried items that are currently equipped; OnClickTask refuses
				// to remove exactly these items.
				m_MaterialBarList[barIndex].Emark.enabled = CommonUtil.CheckEquip(m_EquipListPacket, bag.itemUniqueNo);
			}
			else
			{
				m_MaterialBarList[barIndex].gameObject.SetActive(false);
			}
		}
		// When the list is not full, the next free slot shows a placeholder text. With 20 bars and
		// 3 items this is bar 16, just above bar 17, which holds item 2.
		if (m_MaterialPageItemList.Count < m_MaterialBarList.Count)
		{
			int placeholderIndex = m_MaterialBarList.Count - 1 - m_MaterialPageItemList.Count;
			m_MaterialBarList[placeholderIndex].gameObject.SetActive(true);
			m_MaterialBarList[placeholderIndex].NoItemModeAndSetText(StringTable.GetStringTable((StringTable.TableData)4074));
		}
		m_BagBarScrollPanel.ScrollReset(false);
		m_MatBarScrollPanel.ScrollReset(false);
		// Reapplied after redrawing because the bars were just refilled.
		UpdateEquipInfoDetail(m_EquipInfoKind);
	}

	/// <summary>
	/// Picks from the current source and applies the category or sort/filter test. It keeps only
	/// equippable items that are not jewels and drops items already in the carry list.
	/// </summary>
	private List<InventoryListResponsePacket.Bag> CreatePageItemList()
	{
		List<InventoryListResponsePacket.Bag> pickList = new List<InventoryListResponsePacket.Bag>();
		ItemSortFilterWindow.SortFilterSettings sortFilterSettings = null;
		if (m_CategoryKind == CATEGORY.SORT_FILTER)
		{
			// Sort/filter settings are read only in SORT_FILTER mode, and always for the current
			// source.
			sortFilterSettings = ((m_BagKind != BAG_KIND.BAG) ? m_garageSortFilterSettings : m_bagSortFilterSettings);
		}
		List<InventoryListResponsePacket.Bag> list = ((m_BagKind != BAG_KIND.BAG) ? m_GarageItemList : m_MyItemList);
		foreach (InventoryListResponsePacket.Bag item in list)
		{
			ItemElement element = GlobalResources.GLOBAL_RESOURCES.itemData.find(item.itemNo);
			CATEGORY category = m_CategoryKind;
			// SORT_FILTER defers to the settings. Any other category except ALL and NUM_MAX keeps
			// only items whose itemKind equals the category's mapped NewItemKind.
			if (category == CATEGORY.SORT_FILTER)
			{
				if (!sortFilterSettings.isEnableItemKindFilter(element))
				{
					continue;
				}
			}
			else if (category != CATEGORY.NUM_MAX && category != CATEGORY.ALL && (int)m_CategoryConvert[(int)category].itemElemKind != element.itemKind)
			{
				continue;
			}
			if (!element.isEquipItem)
			{
				continue;
			}
			if (element.isJewel)
			{
				continue;
			}
			// Carried items are matched by itemUniqueNo, so a carried item is hidden even when it
			// is a different object from the one in the source list.
			bool alreadyCarried = false;
			foreach (InventoryListResponsePacket.Bag carriedItem in m_MaterialPageItemList)
			{
				if (carriedItem.itemUniqueNo == item.itemUniqueNo)
				{
					alreadyCarried = true;
					break;
				}
			}
			if (!alreadyCarried)
			{
				pickList.Add(item);
			}
		}
		return pickList;
	}

	/// <summary>
	/// Any value outside the two kinds yields an empty label.
	/// </summary>
	private string GetStringSelectBagKind(BAG_KIND _kind)
	{
		if (_kind == BAG_KIND.BAG)
		{
			return StringTable.GetStringTable((StringTable.TableData)1624);
		}
		if (_kind == BAG_KIND.WAREHOUSE)
		{
			return StringTable.GetStringTable((StringTable.TableData)1625);
		}
		return string.Empty;
	}

	/// <summary>
	/// The page resets to 1 because the other source may have fewer pages. The category is kept, so
	/// SORT_FILTER now uses the other source's settings.
	/// </summary>
	private void UpdateBagKindDetail(BAG_KIND _kind)
	{
		m_BagKind = _kind;
		m_BagButtonLabel.text = GetStringSelectBagKind(m_BagKind);
		m_BarPageCtrl.NowPage = 1;
		ItemBarUpdate();
	}

	/// <summary>
	/// The array order must follow the CATEGORY values because CreatePageItemList indexes it by
	/// category. ALL and SORT_FILTER carry COLLECT, but their kind is never compared.
	/// </summary>
	private void GenerateCategoryPullDownButton()
	{
		m_CategoryConvert = new CategoryConvert[6]
		{
			new CategoryConvert(CATEGORY.ALL, ItemElementBase.NewItemKind.COLLECT, StringTable.GetStringTable((StringTable.TableData)1693)),
			new CategoryConvert(CATEGORY.WEAPON, ItemElementBase.NewItemKind.WEAPON, StringTable.GetStringTable((StringTable.TableData)221)),
			new CategoryConvert(CATEGORY.ARMOR, ItemElementBase.NewItemKind.ARMOR, StringTable.GetStringTable((StringTable.TableData)222)),
			new CategoryConvert(CATEGORY.AVATAR_WEAPON, ItemElementBase.NewItemKind.AVA_WEAPON, StringTable.GetStringTable((StringTable.TableData)223)),
			new CategoryConvert(CATEGORY.AVATAR_ARMOR, ItemElementBase.NewItemKind.AVA_ARMOR, StringTable.GetStringTable((StringTable.TableData)224)),
			new CategoryConvert(CATEGORY.SORT_FILTER, ItemElementBase.NewItemKind.COLLECT, StringTable.GetStringTable((StringTable.TableData)4618))
		};
		List<string> list = new List<string>();
		CategoryConvert[] categoryConvert = m_CategoryConvert;
		for (int i = 0; i < categoryConvert.Length; i++)
		{
			CategoryConvert categoryEntry = categoryConvert[i];
			list.Add(categoryEntry.name);
		}
		if (m_PullDownButton != null)
		{
			m_PullDownButton.PermitSameSelect = true;
			m_PullDownButton.Init(list, delegate(string str)
			{
				// The category is found by comparing display text. Text that matches nothing falls
				// back to ALL, and with duplicate texts the first entry wins.
				CATEGORY selectedCategory = CATEGORY.ALL;
				CategoryConvert[] array = m_CategoryConvert;
				for (int j = 0; j < array.Length; j++)
				{
					CategoryConvert categoryEntry = array[j];
					if (categoryEntry.name == str)
					{
						selectedCategory = categoryEntry.category;
						break;
					}
				}
				// SORT_FILTER is not stored here; ChangeSortFilter stores it only after the sort
				// window returns its settings.
				if (selectedCategory == CATEGORY.SORT_FILTER)
				{
					SortFilterClick();
				}
				else
				{
					m_CategoryKind = selectedCategory;
					m_BarPageCtrl.NowPage = 1;
					ItemBarUpdate();
				}
			});
		}
	}

	/// <summary>
	/// Hides this window while the sort window is open and passes it the current source's settings;
	/// the callback shows the window again and applies the result.
	/// </summary>
	private void SortFilterClick()
	{
		base.gameObject.SetActive(false);
		ItemSortFilterWindow.CreateWvWPrepareItemSelect(delegate(ItemSortFilterWindow.SortFilterSettings ret)
		{
			base.gameObject.SetActive(true);
			ChangeSortFilter(ret);
		}, (m_BagKind == BAG_KIND.BAG) ? m_bagSortFilterSettings : m_garageSortFilterSettings, SortFilterUtil.ItemSortFilterUI.None);
	}

	/// <summary>
	/// Saves the settings for the current source and labels the pull-down from them. Unlike a
	/// category or source change, NowPage is left unchanged here.
	/// </summary>
	private void ChangeSortFilter(ItemSortFilterWindow.SortFilterSettings settings)
	{
		if (m_BagKind == BAG_KIND.BAG)
		{
			m_bagSortFilterSettings = settings;
		}
		else
		{
			m_garageSortFilterSettings = settings;
		}
		m_CategoryKind = CATEGORY.SORT_FILTER;
		m_PullDownButton.ButtonLabel.text = SortFilterUtil.GetCategoryLabelText(settings);
		ItemBarUpdate();
	}

	/// <summary>
	/// Any value outside the two modes yields an empty label.
	/// </summary>
	private string GetStringSelectEquipInfoKind(EQUIP_INFO _kind)
	{
		if (_kind == EQUIP_INFO.BASIC)
		{
			return StringTable.GetStringTable((StringTable.TableData)1701);
		}
		if (_kind == EQUIP_INFO.STATUS)
		{
			return StringTable.GetStringTable((StringTable.TableData)1702);
		}
		return string.Empty;
	}

	/// <summary>
	/// Only active bars are switched; hidden bars pick up the mode on the next ItemBarUpdate, which
	/// ends by calling this method.
	/// </summary>
	private void UpdateEquipInfoDetail(EQUIP_INFO _kind)
	{
		m_EquipInfoKind = _kind;
		m_EquipInfoButtonLabel.text = GetStringSelectEquipInfoKind(m_EquipInfoKind);
		for (int i = 0; i < m_BagBarList.Count; i++)
		{
			if (m_BagBarList[i].gameObject.activeSelf)
			{
				m_BagBarList[i].SwitchStatusDetail(m_EquipInfoKind == EQUIP_INFO.STATUS);
			}
		}
		for (int num = m_MaterialBarList.Count - 1; num >= 0; num--)
		{
			if (m_MaterialBarList[num].gameObject.activeSelf)
			{
				m_MaterialBarList[num].SwitchStatusDetail(m_EquipInfoKind == EQUIP_INFO.STATUS);
			}
		}
	}

	/// <summary>
	/// The focus order comes from GetFocusObjList, so it must run after the bars exist.
	/// </summary>
	private void SetFocus()
	{
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, base.gameObject);
	}

	/// <summary>
	/// Focus order: the three selector buttons, the bag bars, the page controls, the carry bars,
	/// then the OK and back buttons.
	/// </summary>
	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();
		list.Add(m_BagButtonLabel.transform.parent.gameObject);
		list.Add(m_CategoryButtonLabel.transform.parent.gameObject);
		list.Add(m_EquipInfoButtonLabel.transform.parent.gameObject);
		foreach (ItemBarBase bagBar in m_BagBarList)
		{
			list.Add(bagBar.gameObject);
		}
		list.AddRange(m_BarPageCtrl.GetFocusObjList());
		foreach (ItemBarBase matBar in m_MaterialBarList)
		{
			list.Add(matBar.gameObject);
		}
		list.Add(m_OKButtonLabel.transform.parent.gameObject);
		list.Add(m_BackButtonLabel.transform.parent.gameObject);
		return list;
	}

	/// <summary>
	/// Fetches the inventory, then the garage, then the character status and equip list behind a
	/// connect dialog. It then fills the per-item tables from the item data already received, with
	/// no request per item.
	/// </summary>
	private IEnumerator LoadPacket()
	{
		m_MyItemList.Clear();
		InventoryListResponsePacket _resPacket = null;
		yield return CommonApi.GetInventoryItemListStart(delegate(InventoryListResponsePacket obj)
		{
			_resPacket = obj;
		});
		// Only the first inBagItemCount entries of inBag are copied.
		for (int i = 0; i < _resPacket.inBagItemCount; i++)
		{
			m_MyItemList.Add(_resPacket.inBag[i]);
		}
		m_GarageItemList.Clear();
		GarageListResponsePacket _garageResPacket = null;
		yield return CommonApi.ListupGarageStart(delegate(GarageListResponsePacket res)
		{
			_garageResPacket = res;
		});
		for (int num = 0; num < _garageResPacket.dataS.Length; num++)
		{
			m_GarageItemList.Add(_garageResPacket.dataS[num]);
		}
		// Both tables are cleared before refilling, so they hold only items from this load.
		m_WeaponIndividualInfo.Clear();
		m_ArmorIndividualInfo.Clear();
		CommonUtilBase.CreateConnectDialog();
		ChrStatResponsePacket _chrResPacket = null;
		yield return NetManager.inst.ExchangePacket<ChrStatResponsePacket>(delegate(ChrStatResponsePacket obj)
		{
			_chrResPacket = obj;
		}, new ChrStatRequestPacket());
		yield return NetManager.inst.ExchangePacket<EquipListResponsePacket>(delegate(EquipListResponsePacket obj)
		{
			m_EquipListPacket = obj;
		}, new EquipListRequestPacket());
		// Bag items and garage items are both indexed, because the left pane can show either
		// source.
		foreach (InventoryListResponsePacket.Bag item in m_MyItemList)
		{
			ItemElement itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(item.itemNo);
			if (itemElement.itemKind == 2)
			{
				m_WeaponIndividualInfo.Add(item.itemUniqueNo, CommonUtil.GetDisguiseWeaponUniquePacket(item));
			}
			else if (itemElement.itemKind == 3)
			{
				m_ArmorIndividualInfo.Add(item.itemUniqueNo, CommonUtil.GetDisguiseClothUniquePacket(item));
			}
		}
		foreach (InventoryListResponsePacket.Bag mGarageItem in m_GarageItemList)
		{
			ItemElement itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(mGarageItem.itemNo);
			if (itemElement.itemKind == 2)
			{
				m_WeaponIndividualInfo.Add(mGarageItem.itemUniqueNo, CommonUtil.GetDisguiseWeaponUniquePacket(mGarageItem));
			}
			else if (itemElement.itemKind == 3)
			{
				m_ArmorIndividualInfo.Add(mGarageItem.itemUniqueNo, CommonUtil.GetDisguiseClothUniquePacket(mGarageItem));
			}
		}
		CommonUtilBase.DeleteConnectDialog();
	}

	/// <summary>
	/// Sends an item-info request and listens for a weapon response with the same unique number,
	/// ignoring all other packets. It yields each frame until that response arrives, then
	/// unsubscribes and stores it.
	/// </summary>
	private IEnumerator WeaponIndividualInfo_Add(long _uniqueNo)
	{
		ItemInfoWeaponResponsePacket _weaponRes = null;
		NetManager.inst.SendPacket(new ItemInfoRequestPacket(_uniqueNo), true);
		PacketRecieveHandler util = delegate(PacketType packetType, ResponsePacket packet)
		{
			if (packet is ItemInfoWeaponResponsePacket && ((ItemInfoWeaponResponsePacket)packet).inUniqueNo == _uniqueNo)
			{
				_weaponRes = (ItemInfoWeaponResponsePacket)packet;
			}
		};
		NetManager.inst.packetRecieveEvent += util;
		while (_weaponRes == null)
		{
			yield return null;
		}
		NetManager.inst.packetRecieveEvent -= util;
		m_WeaponIndividualInfo.Add(_uniqueNo, _weaponRes);
	}

	/// <summary>
	/// Same flow as WeaponIndividualInfo_Add, but it waits for a clothing response and stores it in
	/// the armor table.
	/// </summary>
	private IEnumerator ArmorIndividualInfo_Add(long _uniqueNo)
	{
		ItemInfoClothingResponsePacket _clothRes = null;
		NetManager.inst.SendPacket(new ItemInfoRequestPacket(_uniqueNo), true);
		PacketRecieveHandler util = delegate(PacketType packetType, ResponsePacket packet)
		{
			if (packet is ItemInfoClothingResponsePacket && ((ItemInfoClothingResponsePacket)packet).inUniqueNo == _uniqueNo)
			{
				_clothRes = (ItemInfoClothingResponsePacket)packet;
			}
		};
		NetManager.inst.packetRecieveEvent += util;
		while (_clothRes == null)
		{
			yield return null;
		}
		NetManager.inst.packetRecieveEvent -= util;
		m_ArmorIndividualInfo.Add(_uniqueNo, _clothRes);
	}

	/// <summary>
	/// Works without a window instance: it fetches the bag and the equip list, then passes back the
	/// bag items that are equipped and are not jewels.
	/// </summary>
	public static IEnumerator GetEquipItemList(Action<List<InventoryListResponsePacket.Bag>> retList)
	{
		InventoryListResponsePacket _resPacket = null;
		yield return CommonApi.GetInventoryItemListStart(delegate(InventoryListResponsePacket obj)
		{
			_resPacket = obj;
		});
		List<InventoryListResponsePacket.Bag> myItemList = new List<InventoryListResponsePacket.Bag>();
		// As in LoadPacket, only inBagItemCount entries are read.
		for (int i = 0; i < _resPacket.inBagItemCount; i++)
		{
			myItemList.Add(_resPacket.inBag[i]);
		}
		EquipListResponsePacket _equipListResPacket = null;
		yield return NetManager.inst.ExchangePacket<EquipListResponsePacket>(delegate(EquipListResponsePacket obj)
		{
			_equipListResPacket = obj;
		}, new EquipListRequestPacket());
		List<InventoryListResponsePacket.Bag> list = new List<InventoryListResponsePacket.Bag>();
		foreach (InventoryListResponsePacket.Bag item in myItemList)
		{
			ItemElement itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(item.itemNo);
			if (!itemElement.isJewel && CommonUtil.CheckEquip(_equipListResPacket, item.itemUniqueNo))
			{
				list.Add(item);
			}
		}
		retList(list);
	}
}
