/*
 * Shows one gacha list row with a name label, an item icon and a background whose sprite and tint
 * mark whether the row is selected. Awake builds the icon under itemIconRoot and a new
 * GachaProductObtain, so the Element and IconName setters and the add-status getters rely on Awake
 * having run. Setting Element either shows the item's name, icon and a rarity-based label color,
 * or shows the purchased text with an empty icon and a disabled collider. BackColorCheck
 * highlights the row whose item number matches a given element, while ChangeColor sets either
 * state directly.
 */
using UnityEngine;

public class GachaItemBar : MonoBehaviour
{
	[SerializeField]
	private UILabel NameLabel;

	[SerializeField]
	private UISlicedSprite Background;

	[SerializeField]
	private Transform itemIconRoot;

	private ItemElement element;

	private GachaInfo gachaInfo;

	private int m_ProductID;

	private GachaPrize m_PrizeData;

	private ItemIcon itemIcon;

	public GachaProductObtain productObtain;

	private readonly string NON_SELECT_SPRITE = Module.gxo<string>(483304441u);

	private readonly string SELECT_SPRITE = Module.gxn<string>(2602893822u);

	private readonly Color32 NON_SELECT_COLOR = new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue);

	private readonly Color32 SELECT_COLOR = new Color32(84, byte.MaxValue, 0, 80);

	private readonly float SCROLL_BAR_SIZE_X = 20f;

	public string Name
	{
		set
		{
			NameLabel.text = value;
		}
	}

	public int ProductID
	{
		get
		{
			return m_ProductID;
		}
		set
		{
			m_ProductID = value;
		}
	}

	public ItemElement Element
	{
		get
		{
			return element;
		}
		set
		{
			element = value;
			// An itemNo of 0 or less is handled like a missing element, so the row shows the
			// purchased text and stops receiving collider hits.
			if (element == null || element.itemNo <= 0)
			{
				NameLabel.text = StringTable.GetStringTable(StringTable.TableData.GACHA_PURCHASED);
				itemIcon.SetNonItemIcon();
				GetComponent<Collider>().enabled = false;
				return;
			}
			NameLabel.text = element.jpName;
			itemIcon.SetItemInfo(element);
			ConstElement constElement = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.GACHA_RARE_GET_THRESHOLD_ITEM_RANK);
			// The threshold is the first value of a constant entry, or 3 if none is found; with a
			// threshold of 3, rare 3 turns the label yellow and rare 2 leaves it white.
			int threshold = (constElement != null) ? int.Parse(constElement.value[0]) : 3;
			NameLabel.color = ((threshold <= element.rare) ? Color.yellow : Color.white);
		}
	}

	public GachaInfo _GachaInfo
	{
		get
		{
			return gachaInfo;
		}
		set
		{
			gachaInfo = value;
			NameLabel.text = gachaInfo.name;
			Vector3 position = NameLabel.transform.localPosition;
			// Zeroing local y moves the label to the row's vertical center while keeping its x and
			// z.
			NameLabel.transform.localPosition = new Vector3(position.x, 0f, position.z);
		}
	}

	public string IconName
	{
		set
		{
			AtlasResources.inst.SetItemSpriteAtlas(itemIcon.itemSprite, value);
			itemIcon.frameSprite.atlas = itemIcon.itemSprite.atlas;
			itemIcon.frameSprite.spriteName = Module.gxo<string>(1186936187u);
			itemIcon.frameSprite.enabled = true;
		}
	}

	public GachaPrize PrizeData
	{
		get
		{
			return m_PrizeData;
		}
		set
		{
			m_PrizeData = value;
		}
	}

	public InventoryListResponsePacket.AdditionalStatus_New[] addStatusInfos
	{
		get
		{
			return productObtain.addStatusInfos;
		}
	}

	public bool isReceivedAddStatus
	{
		get
		{
			return productObtain.isReceivedAddStatus;
		}
	}

	public void ScrollBarMode()
	{
		Vector3 scale = Background.transform.localScale;
		// Each call subtracts 20 from the x scale again, so calling it twice narrows the
		// background by 40.
		Background.transform.localScale = new Vector3(scale.x - SCROLL_BAR_SIZE_X, scale.y, scale.z);
	}

	private void Awake()
	{
		productObtain = new GachaProductObtain();
		itemIcon = ItemIcon.Create(itemIconRoot);
	}

	public void BackColorCheck(ItemElement ele)
	{
		// If either element is null, the row is reset to unselected without comparing item
		// numbers.
		if (element == null || ele == null)
		{
			Background.spriteName = NON_SELECT_SPRITE;
			Background.color = NON_SELECT_COLOR;
			return;
		}
		if (element.itemNo == ele.itemNo)
		{
			// Checking the sprite name first skips rewriting the sprite and color when the row is
			// already in that state.
			if (Background.spriteName != SELECT_SPRITE)
			{
				Background.spriteName = SELECT_SPRITE;
				Background.color = SELECT_COLOR;
			}
		}
		else if (Background.spriteName != NON_SELECT_SPRITE)
		{
			Background.spriteName = NON_SELECT_SPRITE;
			Background.color = NON_SELECT_COLOR;
		}
	}

	public void ChangeColor(bool isSelect)
	{
		if (isSelect)
		{
			Background.spriteName = SELECT_SPRITE;
			Background.color = SELECT_COLOR;
		}
		else
		{
			Background.spriteName = NON_SELECT_SPRITE;
			Background.color = NON_SELECT_COLOR;
		}
	}
}
