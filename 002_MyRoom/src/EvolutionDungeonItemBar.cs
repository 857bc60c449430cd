/*
 * A scroll-list row that shows one inventory bag entry. Assigning Item looks up the item's data,
 * stores it on the bag, and fills the count label, name label and icon. Select and NonSelect swap
 * the background sprite and color to mark whether the row is highlighted.
 */
using UnityEngine;

public class EvolutionDungeonItemBar : ScrollBarBase
{
	private InventoryListResponsePacket.Bag m_Item;

	private const string WAKU_WHITE = "waku";

	private const string WAKU_BLUE = "waku_blue";

	[SerializeField]
	private UISlicedSprite m_BackSprite;

	[SerializeField]
	private UISprite m_IconSprite;

	[SerializeField]
	private UISprite m_IconWaku;

	[SerializeField]
	private UILabel m_CountLabel;

	public UISprite Icon
	{
		get
		{
			return this.m_IconSprite;
		}
		set
		{
			this.m_IconSprite = value;
		}
	}

	public UISprite IconWaku
	{
		get
		{
			return this.m_IconWaku;
		}
		set
		{
			this.m_IconWaku = value;
		}
	}

	public InventoryListResponsePacket.Bag Item
	{
		get
		{
			return this.m_Item;
		}
		set
		{
			this.m_Item = value;
			ItemElement itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(value.itemNo);
			// The looked-up element is stored on the bag itself, so later readers of Item get
			// itemElement without another lookup.
			this.m_Item.itemElement = itemElement;
			// The count is inserted into a localized format string taken from the string table.
			this.m_CountLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.TXT_MATERIAL_ITEM_NUM), value.itemCount);
			this.m_NameLabel.text = itemElement.jpName;
			AtlasResources.inst.SetItemSpriteAtlas(this.m_IconSprite, itemElement.iconPath);
			// The icon and its frame are enabled only after the atlas sprite has been assigned.
			this.m_IconSprite.enabled = true;
			this.m_IconWaku.enabled = true;
		}
	}

	private void Start()
	{
		// The panel range is fetched once, when Unity starts this row.
		base.GetPanelRange();
	}

	private void Update()
	{
	}

	public void Select()
	{
		this.m_BackSprite.spriteName = this.SELECT_SPRITE;
		this.m_BackSprite.color = this.SELECT_COLOR;
	}

	public void NonSelect()
	{
		this.m_BackSprite.spriteName = this.NON_SELECT_SPRITE;
		this.m_BackSprite.color = this.NON_SELECT_COLOR;
	}
}
