/*
 * Fills one inventory row for a pet food item from the item master data and the pet-food table,
 * showing an icon, name, experience gain, count, and optional status text, rank grid and element
 * icon. SetItemInfo writes the base row. SetWeaponInfo and SetArmorInfo then add detail-packet
 * data onto the name already written, so they are meant to follow it. EnableStatusInfo swaps the
 * status text against the exp, rank and element view. DisableSelect, EnableSelect and SetNotExist
 * recolor the row or replace its contents.
 */
using UnityEngine;

public class PetFoodBar : MonoBehaviour
{
	public static readonly string resPath = "UI/TopMenu/MenuContents/IconBase/ProfileWeaponStrBar";

	/// <summary>
	/// Set only by SetWeaponInfo and SetArmorInfo when an element sprite name was found.
	/// EnableStatusInfo reads it to decide whether the element sprite may reappear.
	/// </summary>
	private bool isElement;

	private ItemBarCommonParts commonParts;

	private InventoryListResponsePacket.Bag m_ItemInfo;

	private ItemIcon itemIcon;

	[SerializeField]
	private UILabel labelName;

	[SerializeField]
	private UILabel labelExp;

	[SerializeField]
	private UILabel labelDesc;

	[SerializeField]
	private UILabel labelStatus;

	[SerializeField]
	private UILabel labelItemCount;

	[SerializeField]
	private UIGrid rankRoot;

	[SerializeField]
	private UISprite spriteKeyIcon;

	[SerializeField]
	private UISprite spriteBackGround;

	[SerializeField]
	private UILabel spriteEquipMark;

	[SerializeField]
	private UISprite spriteElementIcon;

	[SerializeField]
	private Transform iconRoot;

	public InventoryListResponsePacket.Bag ItemInfo => m_ItemInfo;

	public const string ICON_FRAME_NAME = "waku";

	/// <summary>
	/// Creates the item icon under iconRoot; every Set method calls itemIcon, so they all rely on
	/// Awake having run first.
	/// </summary>
	private void Awake()
	{
		commonParts.GetRankIcon(rankRoot);
		itemIcon = ItemIcon.Create(iconRoot);
	}

	/// <summary>
	/// The status label is hidden and emptied here, so the kind branches below append parameter
	/// text to an empty string.
	/// </summary>
	public void SetItemInfo(InventoryListResponsePacket.Bag item, int petId)
	{
		m_ItemInfo = item;
		ItemElement itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(item.itemNo);
		itemIcon.SetItemInfo(itemElement);
		spriteElementIcon.enabled = false;
		spriteKeyIcon.enabled = false;
		labelStatus.enabled = false;
		commonParts.SetInfoEx(item);
		labelName.text = "（強化済）";
		labelStatus.text = string.Empty;
		// petId picks the row for this item in the pet-food table; with no matching row the exp
		// label reads "+0".
		PetFoodItemElement petFoodItemElement = GlobalResources.GLOBAL_RESOURCES.petFoodItemData.Find(item.itemNo, petId);
		labelExp.text = string.Format("+{0}", (petFoodItemElement != null) ? petFoodItemElement.exp : 0);
		// Kinds 2 and 3 show the rank grid and append parameter text to the status label; any
		// other kind hides the rank grid and shows the plain name.
		if (itemElement.itemKind == 2)
		{
			rankRoot.gameObject.SetActive(value: true);
			labelName.text = itemElement.jpName;
			if (labelStatus != null)
			{
				UILabel uILabel = labelStatus;
				uILabel.text = uILabel.text + CommonUtil.GetWeaponParamText(null, itemElement, null);
			}
		}
		else if (itemElement.itemKind == 3)
		{
			rankRoot.gameObject.SetActive(value: true);
			if (itemElement.fixing_owner_flg)
			{
				labelName.text = "《" + itemElement.jpName;
			}
			else
			{
				// The name gets the "《" prefix when a character name is found for
				// released_character_no or the item counts as enhanced. If neither holds, the name
				// is just jpName.
				labelName.text = ((CommonUtil.GetUnlockEquipLvItemCharaNameFromCharaNo(m_ItemInfo.released_character_no) != string.Empty || CommonUtil.GetItemTypeEnhanced(m_ItemInfo)) ? "《" : string.Empty) + itemElement.jpName;
			}
			if (labelStatus != null)
			{
				UILabel uILabel2 = labelStatus;
				uILabel2.text = uILabel2.text + CommonUtil.GetClothParamText(null, itemElement);
			}
		}
		else
		{
			rankRoot.gameObject.SetActive(value: false);
			labelName.text = itemElement.jpName;
		}
		if (labelItemCount != null)
		{
			labelItemCount.text = item.itemCount.ToString();
		}
	}

	/// <summary>
	/// Builds on the name SetItemInfo wrote. An upgrade count of 3 turns "Sword" into "Sword+3",
	/// and an enhanced item then becomes "《Sword+3（強化済）".
	/// </summary>
	public void SetWeaponInfo(InventoryListResponsePacket.Bag item, ItemInfoWeaponResponsePacket packet)
	{
		ItemElement item2 = GlobalResources.GLOBAL_RESOURCES.itemData.find(item.itemNo);
		itemIcon.SetItemInfo(item2);
		if (packet.inUpgradeCount != 0)
		{
			labelName.text = labelName.text + "+" + packet.inUpgradeCount;
		}
		if (labelStatus != null)
		{
			labelStatus.text = CommonUtil.GetWeaponParamText(packet, null, null);
		}
		if (CommonUtil.GetItemTypeEnhanced(item))
		{
			labelName.text = "《" + labelName.text + "（強化済）";
		}
		// The slot cap is forced to 0 when the master data's slot_cap is 0, and otherwise comes
		// from the packet. For example, master 0 with packet 2 gives 0.
		commonParts.SetSlotIcon(packet, item.monster_type, (item2 != null && item2.slot_cap == 0) ? 0 : packet.slot_cap);
		// A fixed icon path from the master data wins; otherwise the packet's element_no decides.
		// An empty result hides the sprite and clears isElement.
		string str = item2.GetFixElementIconPath();
		if (string.IsNullOrEmpty(str))
		{
			str = CommonUtil.GetElementIconName(packet.element_no);
		}
		if (str != string.Empty)
		{
			spriteElementIcon.enabled = true;
			isElement = true;
			spriteElementIcon.spriteName = str;
		}
		else
		{
			spriteElementIcon.enabled = false;
			isElement = false;
		}
	}

	/// <summary>
	/// Follows the weapon path, but also applies SetInfoEx and always shows the rank grid.
	/// </summary>
	public void SetArmorInfo(InventoryListResponsePacket.Bag item, ItemInfoClothingResponsePacket packet)
	{
		commonParts.SetInfoEx(item);
		ItemElement itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(item.itemNo);
		itemIcon.SetItemInfo(itemElement);
		rankRoot.gameObject.SetActive(value: true);
		if (packet.inUpgradeCount != 0)
		{
			labelName.text = labelName.text + "+" + packet.inUpgradeCount;
		}
		if (labelStatus != null)
		{
			labelStatus.text = CommonUtil.GetClothParamText(packet, null);
		}
		if (CommonUtil.GetItemTypeEnhanced(item))
		{
			labelName.text = "《" + labelName.text + "（強化済）";
		}
		commonParts.SetSlotIcon(packet, item.monster_type, (itemElement != null && itemElement.slot_cap == 0) ? 0 : packet.slot_cap);
		string str = itemElement.GetFixElementIconPath();
		if (string.IsNullOrEmpty(str))
		{
			str = CommonUtil.GetElementIconName(packet.element_no);
		}
		if (str != string.Empty)
		{
			spriteElementIcon.enabled = true;
			isElement = true;
			spriteElementIcon.spriteName = str;
		}
		else
		{
			spriteElementIcon.enabled = false;
			isElement = false;
		}
	}

	/// <summary>
	/// Hides every part of the row, then leaves only the description visible, in white, holding
	/// str.
	/// </summary>
	public void SetNotExist(string str)
	{
		spriteKeyIcon.enabled = false;
		labelStatus.enabled = false;
		spriteElementIcon.enabled = false;
		labelDesc.enabled = false;
		itemIcon.SetIconEnable(isEnable: false);
		labelItemCount.enabled = false;
		labelExp.enabled = false;
		labelName.enabled = false;
		rankRoot.gameObject.SetActive(value: false);
		labelDesc.enabled = true;
		labelDesc.text = str;
		labelDesc.color = Color.white;
	}

	/// <summary>
	/// Darkens the row and shows the reason in cyan. Because labelDesc.text is then non-empty,
	/// EnableStatusInfo returns without changing anything.
	/// </summary>
	public void DisableSelect(string reason)
	{
		ChangeDarkBar();
		labelDesc.enabled = true;
		labelDesc.text = reason;
		labelDesc.color = Color.cyan;
	}

	/// <summary>
	/// Hides the description but keeps its text, so EnableStatusInfo still returns early until that
	/// text is cleared.
	/// </summary>
	public void EnableSelect()
	{
		ChangeNormal();
		labelDesc.enabled = false;
	}

	/// <summary>
	/// When status text exists, isView true shows it and hides exp, element and rank. isView false
	/// reverses this, showing the element only if isElement is set. Without status text, only exp
	/// is shown.
	/// </summary>
	public void EnableStatusInfo(bool isView)
	{
		if (!string.IsNullOrEmpty(labelDesc.text))
		{
			return;
		}
		if (!string.IsNullOrEmpty(labelStatus.text))
		{
			labelStatus.enabled = isView;
			labelExp.enabled = !isView;
			spriteElementIcon.enabled = isElement && !isView;
			rankRoot.gameObject.SetActive(!isView);
		}
		else
		{
			labelStatus.enabled = false;
			labelExp.enabled = true;
			spriteElementIcon.enabled = false;
			rankRoot.gameObject.SetActive(value: false);
		}
	}

	/// <summary>
	/// The background goes black, the equip mark dark red, and the remaining parts grey.
	/// </summary>
	private void ChangeDarkBar()
	{
		spriteBackGround.color = Color.black;
		labelExp.color = Color.gray;
		labelItemCount.color = Color.gray;
		spriteElementIcon.color = Color.gray;
		labelName.color = Color.gray;
		spriteEquipMark.GetComponent<UILabel>().color = new Color32(128, 0, 0, byte.MaxValue);
		itemIcon.SetColor(Color.gray);
		commonParts.ChangeColor(Color.gray);
	}

	/// <summary>
	/// Null checks let rows without the optional status, count or key parts reuse this method.
	/// </summary>
	public virtual void ChangeNormal()
	{
		labelName.color = Color.white;
		if (labelStatus != null)
		{
			labelStatus.color = Color.white;
		}
		if (labelItemCount != null)
		{
			labelItemCount.color = Color.white;
		}
		labelExp.color = Color.white;
		itemIcon.SetColor(Color.white);
		spriteElementIcon.color = Color.white;
		if (spriteKeyIcon != null)
		{
			spriteKeyIcon.color = Color.white;
		}
		commonParts.ChangeColor(Color.white);
	}
}
