/*
 * Builds a scrollable list of inventory items for choosing an arousal weapon. Create instantiates
 * the menu prefab and keeps it as the static instance. Awake fills the fixed labels from the first
 * entry of each text table. CreateBarList then rebuilds the scroll panel with one bar per item and
 * records each bar's object name as the key to its item.
 */
using System;
using UnityEngine;

using static CommonApiBase;

/// <summary>
/// 興奮武器選択メニュー
/// </summary>
public class EquipArousalItemSelectMenu : UiPanelControl
{
	[SerializeField] private UILabel m_LeftTitleLabel;
	[SerializeField] private UILabel m_RightTitleLabel;
	[SerializeField] private UILabel m_OKButtonLabel;
	[SerializeField] private UILabel m_BackButtonLabel;
	[SerializeField] private UILabel m_InfoLabel;
	[SerializeField] private ItemDescPanel m_ItemDescPanel;
	[SerializeField] private ScrollBarPanel_lambda m_ScrollBarPanel;
	[SerializeField] private ItemBarBase m_SelectItemBar;

	/// <summary>
	/// Maps each bar's object name to the item it shows, so a bar found by name leads back to its
	/// item.
	/// </summary>
	private CompactDictionary<string, InventoryListResponsePacket.Bag> m_ItemBarTable =
		new CompactDictionary<string, InventoryListResponsePacket.Bag>();

	public Action<InventoryListResponsePacket.Bag> m_ItemFilter = null;
	public Action<InventoryListResponsePacket.Bag?> m_Result = null;

	private static EquipArousalItemSelectMenu m_Instance = null;
	public static EquipArousalItemSelectMenu Create()
	{
		GameObject obj = CreateUi("AssetData/Prefab/Ui/Menu/", "EquipArousalItemSelectMenu");
		m_Instance = obj.GetComponent<EquipArousalItemSelectMenu>();
		return m_Instance;
	}

	protected override void Awake()
	{
		base.Awake();
		m_LeftTitleLabel.text = m_LeftTextTable[0];
		m_RightTitleLabel.text = m_RightTextTable[0];
		m_OKButtonLabel.text = m_OkTextTable[0];
		m_BackButtonLabel.text = m_BackTextTable[0];
		m_InfoLabel.text = m_TextTable[0];
	}

	public void CreateBarList(InventoryListResponsePacket.Bag[] items)
	{
		// Old bars and their table entries are removed together, so name suffixes restart at 1 on
		// every rebuild: two items always give "X1" and "X2".
		m_ScrollBarPanel.AllBarDestroy();
		m_ItemBarTable.Clear();

		// A null array throws here, while an empty array leaves the panel with no bars.
		for (int i = 0; i < items.Length; i++)
		{
			InventoryListResponsePacket.Bag item = items[i];
			CreateBar(item);
		}

		m_ScrollBarPanel.ScrollReset(false);
	}

	private GameObject CreateBar(InventoryListResponsePacket.Bag item)
	{
		GameObject obj = CreateUi("AssetData/Prefab/Ui/Menu/", "EquipArousalItemBar");
		m_ScrollBarPanel.AddBar(obj, this);
		// The table key is the bar's name after the suffix is added. The suffix is the count
		// after the add, so the first bar named "X" is renamed "X1" and stored under "X1".
		obj.name = obj.name + (m_ItemBarTable.Count + 1);
		m_ItemBarTable.Add(obj.name, item);

		ItemBarBase itemBar = obj.GetComponent<ItemBarBase>();
		// Draws the item's details on the new bar.
		itemBar.SetItemInfoByItemNo(item, true);
		return obj;
	}
}
