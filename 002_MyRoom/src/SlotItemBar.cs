/*
 * Shows one slot item's name and icon in a UI bar and keeps an ItemInfo built from the global item
 * table. The owner calls SetSlotSelectExec to store a handler and bar index, SetItem to fill the
 * bar, and ChangeSelected to toggle the background highlight.
 */
using UnityEngine;
public class SlotItemBar : MonoBehaviour
{
	[SerializeField]
	private UILabel m_itemNameLabel;
	[SerializeField]
	private UILabel m_itemEffectLabel;
	[SerializeField]
	private UISprite m_itemTextureSprite;
	[SerializeField]
	private UISprite m_backGroundSprite;
	/// <summary>
	/// Translucent green tint for the background while the bar is selected.
	/// </summary>
	private readonly Color32 SELECT_COLOR = new Color32(84, 255, 0, 80);
	private SlotItemSelectExec m_slotItemSelectExec;
	private int m_barIndex;
	private ItemInfo m_itemInfo;

	public void SetSlotSelectExec(SlotItemSelectExec slotItemSelectExec, int barIndex)
	{
		m_slotItemSelectExec = slotItemSelectExec;

		m_barIndex = barIndex;
	}

	public bool SetItem(int itemNo)
	{
		var item = GlobalResources.GLOBAL_RESOURCES.itemData
			.find(itemNo);
		// An unknown itemNo returns false and keeps the previous ItemInfo and labels.
		if (item == null)
		{
			return false;
		}

		m_itemInfo = new ItemInfo(0L, itemNo, 0);
		m_itemInfo.m_itemKind = (byte)item.itemKind;
		m_itemInfo.m_itemNo = itemNo;
		m_itemInfo.m_itemTexture = item.iconPath;
		m_itemInfo.m_itemName = item.jpName;

		m_itemNameLabel.text = item.jpName;
		m_itemEffectLabel.text = string.Empty;

		AtlasResources.inst.SetItemSpriteAtlas(m_itemTextureSprite, item.iconPath);
		m_backGroundSprite.spriteName = "SlotItemBase";

		return true;
	}

	public int GetBarIndex()
	{
		return m_barIndex;
	}

	public ItemInfo GetItemInfo()
	{
		return m_itemInfo;
	}

	public void ChangeSelected(bool isSelect)
	{
		// Sprite name and color change together, and the else branch restores both.
		if (isSelect)
		{
			m_backGroundSprite.spriteName = "";
			m_backGroundSprite.color = SELECT_COLOR;
		}
		else
		{
			m_backGroundSprite.spriteName = "SlotItemBase";
			m_backGroundSprite.color = Color.white;
		}
	}
}
