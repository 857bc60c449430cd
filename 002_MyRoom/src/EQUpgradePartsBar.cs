/*
 * Shows one equipped weapon or clothing item as a bar with its name, element and slot icons,
 * upgrade level and experience progress, or an empty state. SetWeaponInfo and SetClothInfo pass
 * the item to a CommonUtil lookup whose callback fills the name and icons, then both call
 * CalcExpBar for the level text and slider.
 */
using System;
using UnityEngine;

public class EQUpgradePartsBar : ItemBarBase
{
	[SerializeField]
	private UISlider m_ExpBar;

	[SerializeField]
	private UILabel m_PartsNameLabel;

	private EquipSite m_EquipSite;

	private long uniqueID;

	public string PartsName
	{
		get
		{
			return m_PartsNameLabel.text;
		}
		set
		{
			m_PartsNameLabel.text = value;
		}
	}

	public EquipSite EquipSite
	{
		get
		{
			return m_EquipSite;
		}
		set
		{
			m_EquipSite = value;
		}
	}

	public static EQUpgradePartsBar Create()
	{
		return CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, Module.gxp<string>(1536490062u), true).GetComponent<EQUpgradePartsBar>();
	}

	protected override void Awake()
	{
		base.Awake();
		// The emark and item-count widgets from the base bar start hidden.
		m_Emark.enabled = false;
		m_ItemCount.enabled = false;
	}

	public void SetWeaponInfo(InventoryListResponsePacket.Bag item, ItemInfoWeaponResponsePacket wepPacket)
	{
		CommonUtil.GetWeaponUniqueInfo(item, wepPacket, delegate(CommonUtilBase.WeaponUniqueInfos arg1)
		{
			m_NameLabel.text = arg1.nameWithType;
			// An empty icon path means the item has no element, so the icon is hidden rather than
			// left showing a previous sprite.
			if (!string.Equals(arg1.ElementIconPath,string.Empty))
			{
				m_ElementIcon.enabled = true;
				m_ElementIcon.spriteName = arg1.ElementIconPath;
			}
			else
			{
				m_ElementIcon.enabled = false;
			}
			CommonParts.SetSlotIcon(arg1);
		}, true);
		CalcExpBar(wepPacket.inUpgradeCount, wepPacket.Exp, item.itemNo, item.arousal_count);
		uniqueID = item.itemUniqueNo;
	}

	public void SetClothInfo(InventoryListResponsePacket.Bag item, ItemInfoClothingResponsePacket clothPacket)
	{
		CommonUtil.GetClothUniqueInfo(item, clothPacket, delegate(CommonUtilBase.ClothUniqueInfos arg1)
		{
			m_NameLabel.text = arg1.nameWithType;
			int num = ((!string.Equals(arg1.ElementIconPath,string.Empty)) ? 1 : 0);
			if (num != 0)
			{
				m_ElementIcon.enabled = true;
				m_ElementIcon.spriteName = arg1.ElementIconPath;
			}
			else
			{
				m_ElementIcon.enabled = false;
			}
			CommonParts.SetSlotIcon(arg1);
		}, true);
		CalcExpBar(clothPacket.inUpgradeCount, clothPacket.Exp, item.itemNo, item.arousal_count);
		uniqueID = item.itemUniqueNo;
	}

	private void CalcExpBar(int upgradeCnt, int exp, int item_no, byte? arousal_count)
	{
		int expPercent = 0;
		ItemLevelElement itemLevelElement = GlobalResources.GLOBAL_RESOURCES.itemLevelData.find(upgradeCnt);
		ItemLevelElement itemLevelElement2 = GlobalResources.GLOBAL_RESOURCES.itemLevelData.find(upgradeCnt + 1);
		ItemElement itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(item_no);
		if (itemLevelElement != null && itemLevelElement2 != null)
		{
			// Experience needed within the current level is the gap between the two level rows,
			// for example 300 - 100 = 200; if either row is missing, the percentage stays 0.
			int nextLevelExp = itemLevelElement2.exp - itemLevelElement.exp;
			if (arousal_count.HasValue)
			{
				int arousalCount = arousal_count.Value;
				if (arousalCount > 0)
				{
					// Each arousal multiplies the requirement by 1.2, so two arousals turn 200
					// into 288, and the cast drops any fraction.
					nextLevelExp = (int)((float)nextLevelExp * Mathf.Pow(1.2f, arousal_count.Value));
				}
			}
			// With 144 experience out of 288, the percentage floors to 50, giving a slider value
			// of 0.5.
			expPercent = Mathf.FloorToInt((float)exp / (float)nextLevelExp * 100f);
		}
		// Astra items at or past their maximum upgrade level take their percentage from the
		// stock-experience table instead.
		if (itemElement != null && upgradeCnt >= itemElement.upgMaxLv && itemElement.isAstra)
		{
			expPercent = GlobalResources.GLOBAL_RESOURCES.itemAstraStockExpData.GetStockExpPercent(itemElement.itemLv, exp);
		}
		m_ExpBar.sliderValue = (float)expPercent / 100f;
		m_ParamLabel.text = string.Concat(new object[5]
		{
			Module.gxm<string>(3863379063u),
			upgradeCnt,
			Module.gxp<string>(1657026477u),
			expPercent,
			Module.gxo<string>(212392670u)
		});
	}

	public void NoEquipItem()
	{
		m_ParamLabel.text = StringTable.GetStringTable(StringTable.TableData.EQ_NO_EQUIP_ITEM);
		m_NameLabel.text = string.Empty;
		CommonParts.Reset();
		m_ItemCount.enabled = false;
		m_ExpBar.sliderValue = 0.001f;
	}
}
