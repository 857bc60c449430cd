/*
 * Shows one shop-box item as a row: assigning ShopItemInfo fills the name, count, effect text,
 * rank, slot, element icon and item or pet icon from its element, while a null element switches
 * the row to off mode. Off mode shows a hyphen name, hides the detail widgets and sets IsOffMode.
 * ChangeColor swaps the background between selected and unselected looks. Awake builds the item
 * icon and rank parts, so it must run before either fill path.
 */
using UnityEngine;

public class ShopBoxItemBar : MonoBehaviour
{
	public UILabel ItemNameLabel
	{
		get
		{
			return this.m_ItemNameLabel;
		}
	}

	public ShopBoxWindow.ShopBoxItemInfo ShopItemInfo
	{
		get
		{
			return this.m_ShopItemInfo;
		}
		// The info is stored before the null check, so ShopItemInfo returns the new value even
		// when the row ends up in off mode.
		set
		{
			this.m_ShopItemInfo = value;
			if (this.m_ShopItemInfo.element != null)
			{
				ItemElement element = this.m_ShopItemInfo.element;
				ItemElementBase.NewItemKind itemKind = (ItemElementBase.NewItemKind)element.itemKind;
				this.m_ItemNameLabel.text = element.jpName;
				this.m_ItemNumLabel.text = this.m_ShopItemInfo.item_count.ToString();
				this.m_ItemEffectLabel.text = ItemBagUIManager.ItemEffectGet(element);
				this.m_ItemNumLabel.enabled = true;
				this.m_ItemEffectLabel.enabled = true;
				this.m_RankRoot.gameObject.SetActive(true);
				this.CommonParts.SetInfo(element, true);
				// The element icon stays hidden unless GetFixElementIconPath returns a non-empty
				// sprite name.
				this.m_ElementIcon.enabled = false;
				this.CommonParts.SetSlotIcon(element.slot_cap, 0);
				string fixElementIconPath = element.GetFixElementIconPath();
				if (!string.IsNullOrEmpty(fixElementIconPath))
				{
					this.m_ElementIcon.enabled = true;
					this.m_ElementIcon.spriteName = fixElementIconPath;
				}
				if (element.isPet)
				{
					// For pets, generalValue1 is the pet data key; if no pet is found, the item
					// icon keeps whatever it showed before.
					PetsElement petsElement = GlobalResources.GLOBAL_RESOURCES.petsData.find(element.generalValue1);
					if (petsElement != null)
					{
						this.m_itemIcon.SetPetIcon(petsElement);
					}
				}
				else
				{
					this.m_itemIcon.SetItemInfo(element);
				}
				this.m_IsOffMode = false;
			}
			else
			{
				this.SetOffMode();
			}
		}
	}

	public bool IsOffMode
	{
		get
		{
			return this.m_IsOffMode;
		}
	}

	private void Awake()
	{
		this.CommonParts.GetRankIcon(this.m_RankRoot);
		this.m_itemIcon = ItemIcon.Create(this.m_ItemIconRoot);
	}

	public void ChangeColor(bool isSelect)
	{
		if (isSelect)
		{
			this.m_Background.spriteName = "parts_all_bg_on";
			// Selected rows get a green tint at alpha 80 of 255; unselected rows are plain, fully
			// opaque white.
			this.m_Background.color = new Color32(84, byte.MaxValue, 0, 80);
		}
		else
		{
			this.m_Background.spriteName = "parts_all_bg_off";
			this.m_Background.color = new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue);
		}
	}

	public void SetOffMode()
	{
		this.ChangeColor(false);
		this.m_ItemNameLabel.text = StringTable.GetStringTable(StringTable.TableData.eHYPHEN);
		// Off mode disables the count and effect labels; the populated branch enables them again
		// when a row is refilled.
		this.m_ItemNumLabel.enabled = false;
		this.m_ItemEffectLabel.enabled = false;
		this.m_ElementIcon.enabled = false;
		this.m_RankRoot.gameObject.SetActive(false);
		this.m_itemIcon.SetNonItemIcon();
		this.m_IsOffMode = true;
	}

	[SerializeField]
	private UILabel m_ItemNameLabel;

	[SerializeField]
	private UILabel m_ItemNumLabel;

	[SerializeField]
	private UILabel m_ItemEffectLabel;

	[SerializeField]
	private UISprite m_Background;

	[SerializeField]
	private UIGrid m_RankRoot;

	[SerializeField]
	private UISprite m_ElementIcon;

	[SerializeField]
	private Transform m_ItemIconRoot;

	private ShopBoxWindow.ShopBoxItemInfo m_ShopItemInfo;

	private int m_ItemRank;

	private bool m_IsOffMode;

	/// <summary>
	/// Awake calls GetRankIcon on this field, so it must be set before Awake runs.
	/// </summary>
	protected ItemBarCommonParts CommonParts;

	private ItemIcon m_itemIcon;
}
