/*
 * Builds one bar per slot in PARTS from the upgrade manager's list of equipped items, filling each
 * bar from whichever of the manager's weapon or cloth dictionaries holds that item. Init needs
 * EQUpgradeWindowManager.inst to have that list and both dictionaries filled already; it destroys
 * the old bars first, so calling it again refreshes the window. A click on a bar reads the slot's
 * item again from the manager and hands it to SelectUpgradeTarget unless the slot is empty, while
 * the close button and the back key both return to the upgrade menu.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 強化する装備の選択ウインドウ.
/// 装備中の武器・頭・上半身・下半身を部位ごとのバーで並べ、選んだ装備を強化対象にして素材選択へ進む.
/// 閉じるボタンと戻るキーは強化メニューへ戻る.
/// </summary>
public class EQUpgradeSelectWindow : UiPanelControl
{
	//==========================================================
	//定数定義
	//==========================================================
	// 並べる部位 (装備枠の番号と同じ値) と、その名前
	static readonly EquipSite[] PARTS = { EquipSite.Weapon, EquipSite.Head, EquipSite.Body, EquipSite.Leg };
	/// <summary>
	/// Read by the same index as PARTS, so both arrays must keep the same length and order.
	/// </summary>
	static readonly EQUpgradeWindowManager.TEXT_KEY[] PARTS_NAME = {
		EQUpgradeWindowManager.TEXT_KEY.SEL_WEAPON,
		EQUpgradeWindowManager.TEXT_KEY.SEL_HEAD,
		EQUpgradeWindowManager.TEXT_KEY.SEL_TOPS,
		EQUpgradeWindowManager.TEXT_KEY.SEL_BOTTOMS
	};

	//==========================================================
	//Inspecter設定項目
	//==========================================================
	[SerializeField] UILabel m_TitleLabel;
	[SerializeField] UIGrid m_PartsGrid;

	//==========================================================
	//メンバ変数
	//==========================================================
	List<EQUpgradePartsBar> m_PartsBars = new List<EQUpgradePartsBar>();

	//==========================================================
	//関数
	//==========================================================

	/// <summary>
	/// 装備中のアイテムで部位のバーを作り直す. 装備していない部位は「装備なし」のバーになる.
	/// </summary>
	public void Init()
	{
		EQUpgradeWindowManager manager = EQUpgradeWindowManager.inst;
		m_TitleLabel.text = manager.GetText(EQUpgradeWindowManager.TEXT_KEY.SELECT_TITLE);

		foreach (EQUpgradePartsBar bar in m_PartsBars)
		{
			Destroy(bar.gameObject);
		}
		m_PartsBars.Clear();

		for (int i = 0; i < PARTS.Length; i++)
		{
			EQUpgradePartsBar bar = EQUpgradePartsBar.Create();
			bar.transform.parent = m_PartsGrid.transform;
			bar.transform.localScale = Vector3.one;
			bar.gameObject.AddComponent<UiComponentControl>().panelControll = this;
			bar.EquipSite = PARTS[i];
			bar.PartsName = manager.GetText(PARTS_NAME[i]);

			InventoryListResponsePacket.Bag item = GetEquipItem(PARTS[i]);
			ItemInfoWeaponResponsePacket weapon;
			ItemInfoClothingResponsePacket cloth;
			// The weapon dictionary is tried first; an item found in neither dictionary gets the
			// no-equipment bar.
			if (manager.m_WeaponUniqueDict.TryGetValue(item.itemUniqueNo, out weapon))
			{
				bar.SetWeaponInfo(item, weapon);
			}
			else if (manager.m_ClothUniqueDict.TryGetValue(item.itemUniqueNo, out cloth))
			{
				bar.SetClothInfo(item, cloth);
			}
			else
			{
				bar.NoEquipItem();
			}
			m_PartsBars.Add(bar);
		}
		// Lays out the new bars once all of them are in the grid.
		m_PartsGrid.Reposition();
	}

	// 部位に装備中のアイテム (空き枠は空のアイテム)
	static InventoryListResponsePacket.Bag GetEquipItem(EquipSite site)
	{
		List<InventoryListResponsePacket.Bag> equips = EQUpgradeWindowManager.inst.m_EquipUpgradeItemInfo;
		// The list is indexed by the slot's enum value, so its order must follow the EquipSite
		// numbers; an index past the end gives an empty Bag rather than an out-of-range error.
		return (int)site < equips.Count ? equips[(int)site] : new InventoryListResponsePacket.Bag();
	}

	public override void OnChildClick(GameObject component)
	{
		if (component.name == "CloseButton")
		{
			EQUpgradeWindowManager.inst.ChangeUpgradeMenu();
			return;
		}

		EQUpgradePartsBar bar = component.GetComponent<EQUpgradePartsBar>();
		if (bar == null)
		{
			return;
		}
		// 装備していない部位は選べない
		InventoryListResponsePacket.Bag item = GetEquipItem(bar.EquipSite);
		// The item is read from the manager's current list, not taken from the bar, so the check
		// reflects what is equipped now.
		if (item.itemUniqueNo == 0)
		{
			return;
		}
		EQUpgradeWindowManager.inst.SelectUpgradeTarget(item);
	}

	public override void OnBackKey()
	{
		EQUpgradeWindowManager.inst.ChangeUpgradeMenu();
	}
}
