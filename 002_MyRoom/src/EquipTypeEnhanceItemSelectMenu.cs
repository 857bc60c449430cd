/*
 * Shows a selection menu of the equipment items whose type can be enhanced, and lets the player
 * pick one. Create builds the panel and stores a result callback. InitInfo then rebuilds the
 * scroll list from EquipTypeEnhanceManager.EquipItemList and tags each bar with its equip parts.
 * Clicking a bar sends those parts to the callback and moves the manager to EnhanceTypeSelect,
 * while the close button or back key moves it to Close.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EquipTypeEnhanceItemSelectMenu : UiPanelControl
{
	[SerializeField]
	private UILabel m_leftTitleLabel;

	[SerializeField]
	private UILabel m_rightTitleLabel;

	[SerializeField]
	private UILabel m_closeButtonLabel;

	[SerializeField]
	private ItemDescPanel m_itemDescPanel;

	[SerializeField]
	private ScrollBarPanel_lambda m_ScrollBarPanel;

	/// <summary>
	/// Holds the item bars returned by the completion callback in CreateBar; it is cleared on each
	/// InitInfo and gives GetFocusObjList its focus order.
	/// </summary>
	private List<ItemBarBase> m_BarList = new List<ItemBarBase>();

	private Action<EquipListResponsePacket.EquipParts> m_Result;

	/// <summary>
	/// Stays true while InitInfo rebuilds the list, so OnBackKey ignores the back key until the
	/// bars and focus are ready.
	/// </summary>
	private bool m_backEventSkip;

	public static EquipTypeEnhanceItemSelectMenu Create(Action<EquipListResponsePacket.EquipParts> in_result)
	{
		EquipTypeEnhanceItemSelectMenu component = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "EquipTypeEnhanceItemSelectMenu").GetComponent<EquipTypeEnhanceItemSelectMenu>();
		// ChangeEnhanceTypeSelectWindow invokes this callback when a bar is clicked, before the
		// state change.
		component.m_Result = in_result;
		return component;
	}

	protected override void Awake()
	{
		base.Awake();
		// Links the close button's parent object to this panel; the same object is added last to
		// the focus list.
		m_closeButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_leftTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.SE_EQUIP_ENHANCE_SELECT_EQUIP_ITEM);
		m_rightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.SE_EQUIP_ENHANCE_EQUIP_ENHANCE_ITEM_LIST);
		m_closeButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.SE_COMMON_CLOSE);
	}

	public IEnumerator InitInfo()
	{
		m_backEventSkip = true;
		m_itemDescPanel.DescText = "" + StringTable.GetStringTable(StringTable.TableData.SE_EQUIP_ENHANCE_ATTENTION_TEXT1) + "";
		m_ScrollBarPanel.AllBarDestroy();
		m_BarList.Clear();
		EquipTypeEnhanceManager.EquipItemInfo[] equipItemList = EquipTypeEnhanceManager.inst.EquipItemList;
		// Only items with isTypeEnhanceEnable get a bar; if none qualify, a single placeholder
		// NameBar is shown instead.
		for (int i = 0; i < equipItemList.Length; i++)
		{
			EquipTypeEnhanceManager.EquipItemInfo equipItemInfo = equipItemList[i];
			if (equipItemInfo.isTypeEnhanceEnable)
			{
				CreateBar(equipItemInfo);
			}
		}
		if (m_BarList.Count <= 0)
		{
			CreateNullBar();
		}
		m_backEventSkip = false;
		SetFocus();
		yield break;
	}

	private void CreateBar(EquipTypeEnhanceManager.EquipItemInfo equipItemInfo)
	{
		m_ScrollBarPanel.CreateAndSetBar<ItemBarBase>(delegate(ItemBarBase bar, int idx)
		{
			// The bag is always set; weapon info wins over cloth info when both are present, and
			// neither is applied when both are null.
			bar.SetItem((InventoryListResponsePacket.Bag)equipItemInfo.Bag);
			if (equipItemInfo.WeaponInfo != null)
			{
				bar.SetWeaponUniqueInfo((InventoryListResponsePacket.Bag)equipItemInfo.Bag, equipItemInfo.WeaponInfo);
			}
			else if (equipItemInfo.ClothInfo != null)
			{
				bar.SetClothUniqueInfo((InventoryListResponsePacket.Bag)equipItemInfo.Bag, equipItemInfo.ClothInfo);
			}
			// OnClickTask reads this component back to learn which parts were chosen; for parts
			// with int value 2, the bar is renamed "2_" plus its old name.
			bar.gameObject.AddComponent<EquipTypeEnhanceItemSelectBar>().EquipParts = equipItemInfo.EquipParts;
			bar.gameObject.name = ((int)equipItemInfo.EquipParts).ToString() + "_" + bar.gameObject.name;
		}, delegate(List<ItemBarBase> list)
		{
			m_BarList.AddRange(list);
		}, 1, ItemBarBase.ResPath, this);
	}

	private void CreateNullBar()
	{
		m_ScrollBarPanel.CreateAndSetBar<NameBar>(delegate(NameBar bar, int idx)
		{
			bar.NameText = StringTable.GetStringTable(StringTable.TableData.SE_COMMON_NULL_ITEM_LIST);
			// The placeholder gets no select-bar component and is not added to m_BarList, so
			// clicking it does nothing and it is left out of focus.
			bar.gameObject.name = "EquipParts_" + bar.gameObject.name;
		}, delegate
		{
		}, 1, NameBar.ResPath, this);
	}

	private void WindowClose()
	{
		EquipTypeEnhanceManager.inst.ChangeState(EquipTypeEnhanceManager.State.Close);
	}

	private void ChangeEnhanceTypeSelectWindow(EquipListResponsePacket.EquipParts parts)
	{
		m_Result(parts);
		EquipTypeEnhanceManager.inst.ChangeState(EquipTypeEnhanceManager.State.EnhanceTypeSelect);
	}

	public override void OnChildClick(GameObject component)
	{
		StartCoroutine(OnClickTask(component));
	}

	private IEnumerator OnClickTask(GameObject component)
	{
		string name = component.name;
		// A null name or "Button" closes the window; any other object acts only if it carries an
		// EquipTypeEnhanceItemSelectBar.
		if (name != null && !(name == "Button"))
		{
			EquipTypeEnhanceItemSelectBar selectBar = component.GetComponent<EquipTypeEnhanceItemSelectBar>();
			if (selectBar != null)
			{
				ChangeEnhanceTypeSelectWindow(selectBar.EquipParts);
			}
		}
		else
		{
			WindowClose();
		}
		yield break;
	}

	public override void OnBackKey()
	{
		if (!m_backEventSkip)
		{
			WindowClose();
		}
	}

	public GameObject[] GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();
		foreach (ItemBarBase barList in m_BarList)
		{
			list.Add(barList.gameObject);
		}
		// The focus order is the item bars, then the description panel's objects, then the close
		// button.
		list.AddRange(m_itemDescPanel.GetFocusObjList());
		list.Add(m_closeButtonLabel.transform.parent.gameObject);
		return list.ToArray();
	}

	private void SetFocus()
	{
		UIFocusableComponent.CreateAndSetFocus(GetFocusObjList(), UIFocusableComponent.OperationMode.NORMAL, base.gameObject);
	}
}
