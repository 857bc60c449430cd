/*
 * Shows one item row in a scrolling list: the item's name, effect text, icon, frame and element
 * icon, or a "not owned" placeholder when there is no bag. InfoUpdate fills the row and also
 * stores the receiver object and method name that OnClick later reports to through SendMessage.
 * BackColorCheck is called with the currently selected unique number and switches the background
 * between its selected and unselected looks. Start caches the parent transform and the UIPanel
 * found two levels up.
 */
using UnityEngine;

public class ElementGranrItemBar : MonoBehaviour
{
	/// <summary>
	/// Each background state pairs a sprite with a tint, and BackColorCheck always changes the two
	/// together.
	/// </summary>
	readonly string NON_SELECT_SPRITE = "bg_rest_gold";
	readonly string SELECT_SPRITE = "bg_sweeps_gold_s";
	readonly Color32 NON_SELECT_COLOR = new Color32(255, 255, 255, 255);
	readonly Color32 SELECT_COLOR = new Color32(84, 255, 0, 80);

	readonly int WINDOW_HALF_SIZE = 200;

	readonly string SPECIAL_FRAME_SPRITE = "frame_special";
	readonly string NORMAL_FRAME_SPRITE = "frame_normal";
	readonly string EMPTY_ITEM_SPRITE = "item_empty";
	readonly string NAME_PREFIX = "[";
	readonly string NAME_SUFFIX = "]";
	
	[SerializeField] private UILabel ItemNameLabel;
	[SerializeField] private UILabel ItemEffectLabel;
	[SerializeField] private UISprite ItemTexture;
	[SerializeField] private UISprite FrameTexture;
	[SerializeField] private UISlicedSprite Background;
	[SerializeField] private UIGrid m_RankRoot;
	[SerializeField] private UISprite ElementIcon;
	[SerializeField] private UILabel m_SlashLabel;

	/// <summary>
	/// Null means the row shows the not-owned placeholder, and BackColorCheck and OnClick then do
	/// nothing.
	/// </summary>
	private InventoryListResponsePacket.Bag? item;
	private GameObject eventReceiver;
	private string callWhenSelected;

	private UIPanel m_panel;
	private Transform parent;

	protected ItemBarCommonParts CommonParts;

	private void Awake()
	{
		CommonParts.GetRankIcon(m_RankRoot, m_SlashLabel);
	}

	private void Start()
	{
		parent = this.transform.parent;
		// The UIPanel is read from the parent's parent, so the bar is expected to sit under a
		// child of the panel object.
		m_panel = parent.parent.GetComponent<UIPanel>();
	}

	/// <summary>
	/// Only call this after an owned bag was set: reading Value on an empty nullable throws
	/// InvalidOperationException.
	/// </summary>
	public InventoryListResponsePacket.Bag GetItem()
	{
		return item.Value;
	}

	/// <summary>
	/// The receiver and method name are stored before the null check, so even an empty row keeps
	/// them; on that path ele, eff, base_name and type are not used.
	/// </summary>
	public void InfoUpdate(GameObject in_eventReceiver, string callName, InventoryListResponsePacket.Bag? in_item, ItemElement ele, string eff, string base_name, ElementType type)
	{
		item						= in_item;
		eventReceiver				= in_eventReceiver;
		callWhenSelected			= callName;

		if (!item.HasValue)
		{
			ItemNameLabel.text = StringTable.GetStringTable(StringTable.TableData.ITEM_NOT_OWNED);
			ItemEffectLabel.enabled = false;
			ItemTexture.atlas = AtlasResources.inst.item_atlas1;
			FrameTexture.atlas = AtlasResources.inst.item_atlas1;
			ItemTexture.spriteName = EMPTY_ITEM_SPRITE;
			FrameTexture.spriteName = NORMAL_FRAME_SPRITE;
			ElementIcon.enabled = false;
			return;
		}

		ItemElementBase.NewItemKind nt = (ItemElementBase.NewItemKind)ele.itemKind;

		AtlasResources.inst.SetItemSpriteAtlas(ItemTexture, ele.iconPath);
		// The frame sprite is looked up in the same atlas the icon was loaded into.
		FrameTexture.atlas = ItemTexture.atlas;

		// Only the speed-element and all-status-up kinds get the special frame; every other kind
		// gets the normal one.
		if( nt == ItemElementBase.NewItemKind.SPEED_ELEMENT
		||  nt == ItemElementBase.NewItemKind.ALL_STATUS_UP)
		{
			FrameTexture.spriteName = SPECIAL_FRAME_SPRITE;
		}
		else
		{
			FrameTexture.spriteName = NORMAL_FRAME_SPRITE;
		}

		InventoryListResponsePacket.Bag p = item.Value;
		string character = CommonUtil.GetUnlockEquipLvItemCharaNameFromCharaNo(p.released_character_no);

		// The name is bracketed when the item has an unlock character name or is enhanced, so
		// base_name "Ore" becomes "[Ore]".
		if (character != string.Empty || CommonUtil.GetItemTypeEnhanced(item.Value))
		{
			ItemNameLabel.text = NAME_PREFIX + base_name + NAME_SUFFIX;
		}
		else
		{
			ItemNameLabel.text = base_name;
		}

		ItemEffectLabel.text		= eff;
		ItemEffectLabel.enabled		= true;

		CommonParts.SetInfoEx(in_item.Value);

		string eleiconname = CommonUtil.GetElementIconName(type);
		if (eleiconname != string.Empty)
		{
			ElementIcon.spriteName = eleiconname;
			ElementIcon.enabled = true;
		}
		else
		{
			// ElementIcon is hidden here and shown again by a later call that has an icon name.
			ElementIcon.enabled = false;
		}
	}

	public void BackColorCheck(long uniqueNo)
	{
		// An empty row keeps whatever background it already has.
		if (!item.HasValue)
		{
			return;
		}

		InventoryListResponsePacket.Bag myNo = item.Value;
		if (myNo.itemUniqueNo == uniqueNo)
		{
			// The sprite comparison skips reassigning sprite and colour when the row is already in
			// the wanted state.
			if (Background.spriteName != SELECT_SPRITE)
			{
				Background.spriteName = SELECT_SPRITE;
				Background.color = SELECT_COLOR;
			}
		}
		else
		{
			if (Background.spriteName != NON_SELECT_SPRITE)
			{
				Background.spriteName = NON_SELECT_SPRITE;
				Background.color = NON_SELECT_COLOR;
			}
		}
	}

	private void OnClick()
	{
		if (item == null)
			return;
		
		// The bar passes itself, so the receiver can call GetItem; DontRequireReceiver means no
		// error is raised if the method is missing.
		eventReceiver.SendMessage(callWhenSelected, this, SendMessageOptions.DontRequireReceiver);
	}
}
