/*
 * Shows one inventory bag entry. SetInfo stores the receiver and message name, looks up the item
 * definition, and fills the labels and sprites, or shows a placeholder block when there is no
 * usable item. A click sends this bar to that receiver, but only when a bag was given, and the
 * receiver can then call GetData for the bag and item definition.
 */
using UnityEngine;

public class EvolutionRewardItemBar : MonoBehaviour
{
	[SerializeField] private UILabel ItemNameLabel;
	[SerializeField] private UILabel ItemNumLabel;
	[SerializeField] private UILabel ItemEffectLabel;
	[SerializeField] private UISprite ItemTexture;
	[SerializeField] private UISprite FrameTexture;
	[SerializeField] private UILabel ItemNumTextLabel;
	GameObject eventReceiver;
	private string callWhenSelected;
	private InventoryListResponsePacket.Bag? bagData;
	private ItemElement element;

	private UIPanel m_panel;
	private Transform parent;
	private readonly int WINDOW_HALF_SIZE = 200;

	public void GetData(System.Action<InventoryListResponsePacket.Bag, ItemElement> res)
	{
		// Throws InvalidOperationException if SetInfo was given no bag, because .Value is read on
		// an empty nullable.
		res(bagData.Value, element);
	}

	void Start()
	{
		parent = this.transform.parent;
		// Expects the bar's grandparent to carry the UIPanel.
		m_panel = parent.parent.GetComponent<UIPanel>();
	}

	void Update()
	{
	}

	public void SetInfo(GameObject in_eventReceiver, string callName, InventoryListResponsePacket.Bag? bag)
	{
		this.eventReceiver = in_eventReceiver;
		this.callWhenSelected = callName;
		this.bagData = bag;

		if(bagData.HasValue)
		{
			element = GlobalResources.GLOBAL_RESOURCES.itemData.find(bagData.Value.itemNo);
		}

		// Shows the placeholder when there is no bag, the item number has no definition, or the
		// unique number is zero or below. Counts and effect are hidden.
		if(!bagData.HasValue || element == null || bag.Value.itemUniqueNo <= 0)
		{
			ItemNameLabel.text = StringTable.GetStringTable(StringTable.TableData.UNKNOWN_ITEM);
			ItemTexture.atlas = AtlasResources.inst.item_atlas1;
			ItemTexture.spriteName = "i_item_block";
			FrameTexture.atlas = ItemTexture.atlas;
			FrameTexture.spriteName = "i_item_block_frame";
			ItemNumLabel.enabled = false;
			ItemEffectLabel.enabled = false;
			ItemNumTextLabel.enabled = false;
			return;
		}

		AtlasResources.inst.SetItemSpriteAtlas(ItemTexture, element.iconPath);
		FrameTexture.atlas = ItemTexture.atlas;
		// Item kinds 6 and 7 get a different frame sprite.
		if(element.itemKind == 6 || element.itemKind == 7)
		{
			FrameTexture.spriteName = "i_sp_equip_frame";
		}
		else
		{
			FrameTexture.spriteName = "i_frame_02";
		}

		ItemNameLabel.text = element.jpName;
		// Wraps the name as "#name?" when the bag unlocks an equip level for a named character or
		// is an enhanced type.
		if(bag.HasValue && (CommonUtil.GetUnlockEquipLvItemCharaName(bag.Value) != string.Empty || CommonUtil.GetItemTypeEnhanced(bag.Value)))
		{
			ItemNameLabel.text = "#" + element.jpName + "?";
		}
		else
		{
			ItemNameLabel.text = element.jpName;
		}

		// Re-enables labels that an earlier placeholder call may have hidden.
		ItemNumLabel.enabled = true;
		ItemEffectLabel.enabled = true;
		ItemNumTextLabel.enabled = true;
		var d = bagData.Value;
		ItemNumLabel.text = d.itemCount.ToString();
		ItemEffectLabel.text = ItemBagUIManager.ItemEffectGet(element);
	}
	void OnClick()
	{	
		if(bagData.HasValue)
			eventReceiver.SendMessage(callWhenSelected, this, SendMessageOptions.DontRequireReceiver); 
	}

}
