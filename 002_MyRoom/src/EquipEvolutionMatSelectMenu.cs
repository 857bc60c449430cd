/*
 * Lets the player pick, one slot at a time, which owned equipment item fills each equipment
 * material of an evolution recipe. Init scans the recipe's materials from a given index for the
 * next weapon, armor or accessory entry. It filters the manager's item lists against that entry's
 * required upgrade level and the current slot's candidates, then builds one bar per match. OK
 * hands the chosen item to the manager and reruns Init for the next equipment material with the
 * slot index raised by one; after the last, it opens the confirm or success-item menu. The manager
 * setter and SelectedAdditionalWeaponItems must be set before Init, which reads both.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EquipEvolutionMatSelectMenu : UiPanelControl
{
	[SerializeField]
	private UILabel m_LeftTitleLabel;

	[SerializeField]
	private UILabel m_RightTitleLabel;

	[SerializeField]
	private ScrollBarPanel_lambda m_ScrollBarPanel;

	[SerializeField]
	private UILabel m_BackButtonLabel;

	[SerializeField]
	private UILabel m_OKButtonLabel;

	[SerializeField]
	private UILabel m_MsgLabel;

	[SerializeField]
	private ItemDescPanel m_ItemDesc;

	[SerializeField]
	private DispItemBarBase m_DispItemBar;

	[SerializeField]
	private UILabel m_LeftMessageLabel;

	private ClientRecipesElement m_ClientRecipe;

	private InventoryListResponsePacket.Bag m_NowSelectItem;

	private List<InventoryListResponsePacket.Bag> m_DispItemList;

	private List<ItemBarBase> m_BarList;

	private ItemBarBase m_NowSelectBar;

	private EquipEvolutionMenu.EvolutionRecipeInfo m_EvoInfo;

	/// <summary>
	/// Unique numbers of items already chosen in this pass. It is filled only when
	/// IsWeaponMaterialDeplicate is set, so Init can hide them from later slots, and it is cleared
	/// when the pass ends in ClickOKButton.
	/// </summary>
	private List<long> selectedItemUniqueId = new List<long>();

	private bool m_isHaveSuccessItem;

	private bool m_isBackKey;

	private UIFocusableComponent m_FocusCom;

	/// <summary>
	/// Index into the recipe's createMaterialInfos of the material being filled; Init and
	/// ClickOKButton advance it past non-equipment entries.
	/// </summary>
	private int m_material_index;

	/// <summary>
	/// Zero-based slot number, used to index SelectedAdditionalWeaponItems and shown one-based in
	/// the left title.
	/// </summary>
	private int m_select_index;

	private EquipEvolutionMenuManager _manager;

	/// <summary>
	/// One candidate list per slot; Init only offers inventory items whose itemNo matches an entry
	/// in the current slot's list.
	/// </summary>
	public List<List<InventoryListResponsePacket.Bag>> SelectedAdditionalWeaponItems
	{
		get;
		set;
	}

	public bool IsWeaponMaterialDeplicate
	{
		get;
		set;
	}

	public EquipEvolutionMenuManager manager
	{
		set
		{
			_manager = value;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		m_DispItemList = new List<InventoryListResponsePacket.Bag>();
		m_BarList = new List<ItemBarBase>();
		// Both buttons route their clicks to OnChildClick through a UiComponentControl added to
		// the label's parent object.
		m_BackButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_OKButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_isBackKey = true;
		selectedItemUniqueId.Clear();
		SetText();
		// Focus is built while m_BarList is still empty, so it holds only the buttons and
		// description parts until Init refreshes it.
		SetFocus();
	}

	private void SetText()
	{
		m_OKButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.T_UI_OK_BUTTON);
		m_BackButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.T_UI_BACK_BUTTON);
		m_MsgLabel.text = StringTable.GetStringTable(StringTable.TableData.T_UI_MATERIAL_SELECT_MENU_MESSAGE);
		m_LeftMessageLabel.text = StringTable.GetStringTable(StringTable.TableData.T_UI_MATERIAL_SELECT_MENU_LEFT_MESSAGE);
	}

	public static EquipEvolutionMatSelectMenu Create()
	{
		EquipEvolutionMatSelectMenu component = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "DisplayScripts/EquipEvolution/EquipEvolutionMatSelectMenu").GetComponent<EquipEvolutionMatSelectMenu>();
		return component;
	}

	public void Init(EquipEvolutionMenu.EvolutionRecipeInfo evoInfo, bool isHaveSuccessItem, ClientRecipesElement ele, InventoryListResponsePacket.Bag nowSelectItem, int material_index, int select_index)
	{
		m_select_index = select_index;
		// For select_index 0 the title shows 1.
		m_LeftTitleLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.T_UI_MATERIAL_SELECT_MENU_TITLE_0000), select_index + 1);
		m_ClientRecipe = ele;
		m_NowSelectItem = nowSelectItem;
		m_EvoInfo = evoInfo;
		m_isHaveSuccessItem = isHaveSuccessItem;
		m_DispItemList.Clear();
		m_material_index = material_index;
		// Skip recipe materials that are not equipment; for example, with materials [stone, sword]
		// and material_index 0, the loop stops at index 1.
		while (m_material_index < m_ClientRecipe.createMaterialInfos.Length)
		{
			ItemElement itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_ClientRecipe.createMaterialInfos[m_material_index].item_no);
			if (itemElement != null && (itemElement.isWeapon || itemElement.isArmor || itemElement.isAccessory))
			{
				break;
			}
			m_material_index++;
		}
		// If no equipment material is left, the list has been cleared but no bars are rebuilt and
		// focus is not reset.
		if (m_material_index >= m_ClientRecipe.createMaterialInfos.Length)
		{
			return;
		}
		int item_level = ele.createMaterialInfos[m_material_index].item_level;
		List<List<InventoryListResponsePacket.Bag>> itemList = _manager.ItemList;
		// Only the first two lists in the manager's ItemList are searched.
		for (int i = 0; i < 2; i++)
		{
			using (List<InventoryListResponsePacket.Bag>.Enumerator enumerator = itemList[i].GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					InventoryListResponsePacket.Bag current = enumerator.Current;
					ItemElement itemElement2 = GlobalResources.GLOBAL_RESOURCES.itemData.find(current.itemNo);
					// Items with a positive arousal_count or a nonzero monster_type are never
					// offered.
					if ((current.arousal_count.HasValue && current.arousal_count.Value > 0) || current.monster_type != 0)
					{
						continue;
					}
					// The inner loop looks for a slot candidate with the same itemNo: break stops
					// checking this item and continue moves to the next candidate. An empty slot
					// list offers nothing.
					for (int j = 0; j < SelectedAdditionalWeaponItems[select_index].Count; j++)
					{
						// When duplicates matter, an item already picked for an earlier slot is
						// skipped.
						if (IsWeaponMaterialDeplicate && selectedItemUniqueId.Count != 0 && selectedItemUniqueId.Contains(current.itemUniqueNo))
						{
							break;
						}
						// Kind 2 is checked against weapon info and kind 3 against clothing info;
						// other kinds are never added. The item being evolved is itself excluded.
						if (itemElement2.itemKind == 2)
						{
							InventoryListResponsePacket.Bag bag = SelectedAdditionalWeaponItems[select_index][j];
							if (bag.itemNo != current.itemNo || m_NowSelectItem.itemUniqueNo == current.itemUniqueNo)
							{
								continue;
							}
							ItemInfoWeaponResponsePacket weaponInfo = _manager.GetWeaponInfo(current.itemUniqueNo);
							// The item qualifies only if its inUpgradeCount reaches the recipe's
							// item_level; for example, level 3 accepts an item with 3 or more
							// upgrades.
							if (weaponInfo != null && item_level <= weaponInfo.inUpgradeCount)
							{
								m_DispItemList.Add(current);
								break;
							}
						}
						else if (itemElement2.itemKind == 3)
						{
							InventoryListResponsePacket.Bag bag2 = SelectedAdditionalWeaponItems[select_index][j];
							if (bag2.itemNo != current.itemNo || m_NowSelectItem.itemUniqueNo == current.itemUniqueNo)
							{
								continue;
							}
							ItemInfoClothingResponsePacket clothInfo = _manager.GetClothInfo(current.itemUniqueNo);
							if (clothInfo != null && item_level <= clothInfo.inUpgradeCount)
							{
								m_DispItemList.Add(current);
								break;
							}
						}
					}
				}
			}
		}
		if (m_DispItemList.Count != 0)
		{
			// Ascending by itemNo.
			m_DispItemList.Sort((InventoryListResponsePacket.Bag a, InventoryListResponsePacket.Bag b) => a.itemNo - b.itemNo);
		}
		CreateBar();
		// Rebuild focus so the new bars come first in the vertical order.
		m_FocusCom.SetParts(GetFocusObjList(), true);
	}

	private void CreateBar()
	{
		m_ScrollBarPanel.AllBarDestroy();
		m_BarList.Clear();
		m_NowSelectBar = null;
		// The first delegate fills each bar from m_DispItemList at its index. It shows the E mark
		// for items the manager reports as equipped and adds weapon or clothing upgrade details by
		// item kind. The second delegate keeps the created bars.
		m_ScrollBarPanel.CreateAndSetBar<ItemBarBase>(delegate(ItemBarBase bar, int idx)
		{
			InventoryListResponsePacket.Bag current2 = m_DispItemList[idx];
			bar.SetItem(current2);
			EquipEvolutionMenuManager manager3 = _manager;
			InventoryListResponsePacket.Bag current5 = m_DispItemList[idx];
			if (manager3.CheckEquipItem(current5.itemUniqueNo))
			{
				bar.Emark.enabled = true;
			}
			InventoryListResponsePacket.Bag current3 = m_DispItemList[idx];
			ItemElement itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(current3.itemNo);
			if (itemElement.itemKind == 2)
			{
				EquipEvolutionMenuManager manager = _manager;
				InventoryListResponsePacket.Bag current = m_DispItemList[idx];
				ItemInfoWeaponResponsePacket weaponInfo = manager.GetWeaponInfo(current.itemUniqueNo);
				bar.SetWeaponUniqueInfo(m_DispItemList[idx], weaponInfo);
			}
			else if (itemElement.itemKind == 3)
			{
				EquipEvolutionMenuManager manager2 = _manager;
				InventoryListResponsePacket.Bag current4 = m_DispItemList[idx];
				ItemInfoClothingResponsePacket clothInfo = manager2.GetClothInfo(current4.itemUniqueNo);
				bar.SetClothUniqueInfo(m_DispItemList[idx], clothInfo);
			}
		}, delegate(List<ItemBarBase> list)
		{
			m_BarList = list;
		}, m_DispItemList.Count, "DisplayScripts/BarScripts/EvolutionSelectItemBar", this);
		// Bar 0 is selected by default when at least one bar was created. An empty
		// m_DispItemList leaves no bar selected.
		if (m_BarList.Count > 0)
		{
			m_BarList[0].ChangeSelectColor();
			m_NowSelectBar = m_BarList[0];
			SetItemInfo();
		}
	}

	public override void OnChildClick(GameObject component)
	{
		string name = component.name;
		// Buttons and bars are told apart by GameObject name.
		if (name == "BackButton")
		{
			ClickBackButton();
		}
		else if (name == "OKButton")
		{
			ClickOKButton();
		}
		else if (name != null && name == "ItemBar")
		{
			ClickItemBar(component);
		}
	}

	public override void OnBackKey()
	{
		// m_isBackKey is set in Awake; while it is true, the back key acts like the Back button.
		if (m_isBackKey)
		{
			ClickBackButton();
		}
	}

	private void ClickBackButton()
	{
		// Hands control back to the manager's main menu.
		_manager.ChangeMainMenu();
	}

	private void ClickOKButton()
	{
		// An empty list has no bar selected, so OK picks nothing.
		if (m_NowSelectBar == null)
		{
			return;
		}
		// The choice is stored with the manager under the current slot index before moving on.
		_manager.AddEquipMaterialItem(m_NowSelectBar.ItemInfo, m_select_index);
		if (IsWeaponMaterialDeplicate)
		{
			List<long> list = selectedItemUniqueId;
			list.Add(m_NowSelectBar.ItemInfo.itemUniqueNo);
		}
		// Look past the current material for the next equipment entry with the same test Init
		// uses; if one is found, Init reruns for slot m_select_index + 1.
		m_material_index++;
		while (m_material_index < m_ClientRecipe.createMaterialInfos.Length)
		{
			ItemElement itemElement2 = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_ClientRecipe.createMaterialInfos[m_material_index].item_no);
			if (itemElement2 != null && (itemElement2.isWeapon || itemElement2.isArmor || itemElement2.isAccessory))
			{
				Init(m_EvoInfo, m_isHaveSuccessItem, m_ClientRecipe, m_NowSelectItem, m_material_index, m_select_index + 1);
				return;
			}
			m_material_index++;
		}
		// No equipment material remains, so gather the candidates to pass on.
		List<InventoryListResponsePacket.Bag> selectedWeaponItems = null;
		// With several slots, every slot's candidates are merged, skipping any that List.Contains
		// already finds; for example, [A, B] and [B, C] give [A, B, C]. With one slot, that slot's
		// list is used directly.
		if (SelectedAdditionalWeaponItems.Count > 1)
		{
			selectedWeaponItems = new List<InventoryListResponsePacket.Bag>();
			for (int i = 0; i < SelectedAdditionalWeaponItems.Count; i++)
			{
				for (int j = 0; j < SelectedAdditionalWeaponItems[i].Count; j++)
				{
					if (!selectedWeaponItems.Contains(SelectedAdditionalWeaponItems[i][j]))
					{
						selectedWeaponItems.Add(SelectedAdditionalWeaponItems[i][j]);
					}
				}
			}
		}
		else
		{
			selectedWeaponItems = SelectedAdditionalWeaponItems[m_select_index];
		}
		// Reset so a later pass starts with no excluded items.
		selectedItemUniqueId.Clear();
		// Without a success item, the flow moves to the confirm menu with the gathered candidates;
		// otherwise it moves to the success-item menu, which gets only the recipe info.
		if (!m_isHaveSuccessItem)
		{
			_manager.ChangeMatEquipItemConfirmMenu(m_EvoInfo, false, selectedWeaponItems);
		}
		else
		{
			_manager.ChangeSuccessItemMenu(m_EvoInfo);
		}
	}

	private void ClickItemBar(GameObject selBar)
	{
		ItemBarBase component = selBar.GetComponent<ItemBarBase>();
		// Unhighlight the old bar before selecting the new one. Clicking the same bar twice
		// therefore leaves it in the selected colour.
		m_NowSelectBar.ChangeNormalColor();
		component.ChangeSelectColor();
		m_NowSelectBar = component;
		SetItemInfo();
	}

	private void SetItemInfo()
	{
		// The coroutine builds the description; the callback then fills the right title with the
		// item's jpName, the item display bar and the description text.
		StartCoroutine(ItemDescription.SetDescription(m_NowSelectBar.ItemInfo, 0, delegate(ItemDescription.ItemDescInfo arg1)
		{
			ItemElement element = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_NowSelectBar.ItemInfo.itemNo);
			m_RightTitleLabel.text = element.jpName;
			m_DispItemBar.SetItemDescInfo(arg1, element);
			m_ItemDesc.DescText = arg1.desc;
		}, false, false, false));
	}

	private void SetFocus()
	{
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.VERTICAL, base.gameObject);
	}

	/// <summary>
	/// Vertical focus order: item bars, Back button, description parts, then OK button.
	/// </summary>
	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();
		using (List<ItemBarBase>.Enumerator enumerator = m_BarList.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				ItemBarBase current = enumerator.Current;
				list.Add(current.gameObject);
			}
		}
		list.Add(m_BackButtonLabel.transform.parent.gameObject);
		list.AddRange(m_ItemDesc.GetFocusObjList());
		list.Add(m_OKButtonLabel.transform.parent.gameObject);
		return list;
	}
}
