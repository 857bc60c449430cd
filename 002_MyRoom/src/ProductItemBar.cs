/*
 * Draws one row of a scrolling item list and reports clicks on it. InfoUpdate fills the name,
 * effect, icon and element from an ItemElement, and also stores the receiver and method name that
 * OnClick messages with this row. Update turns the collider off while the row lies outside the
 * panel's clip range, and BackColorCheck highlights the row whose index matches.
 */
using UnityEngine;

public class ProductItemBar : MonoBehaviour
{
	[SerializeField]
	private UILabel ItemNameLabel;

	[SerializeField]
	private UILabel ItemNumLabel;

	[SerializeField]
	private UILabel ItemEffectLabel;

	[SerializeField]
	private UISlicedSprite Background;

	[SerializeField]
	private UISprite ElementIcon;

	[SerializeField]
	private UIGrid RankRoot;

	private int index;

	private GameObject eventReceiver;

	private string callWhenSelected;

	private ItemElement element;

	[SerializeField]
	private Transform itemIconRoot;

	private readonly string NON_SELECT_SPRITE = "System/Item_Bg";

	private readonly string SELECT_SPRITE = "System/Item_Bg2";

	private readonly Color32 NON_SELECT_COLOR = new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue);

	private readonly Color32 SELECT_COLOR = new Color32(84, byte.MaxValue, 0, 80);

	private ItemIcon itemIcon;

	private readonly int WINDOW_HALF_SIZE = 250;

	private UIPanel m_panel;

	private Transform parent;

	protected ItemBarCommonParts CommonParts;

	public void GetInfos(System.Action<ItemElement, int> dst)
	{
		dst(element, index);
	}

	private void Awake()
	{
		CommonParts.GetRankIcon(RankRoot);
		ElementIcon.enabled = false;

		//item icon生成
		itemIcon = ItemIcon.Create(itemIconRoot);
	}

	private void Start()
	{
		parent = transform.parent;
		// Requires the row's parent's parent to carry the clipping UIPanel.
		m_panel = parent.parent.GetComponent<UIPanel>();
	}

	private void Update()
	{
		Vector4 clipRange = m_panel.clipRange;

		// Clipping超えたら処理を殺しておく
		if (clipRange.y - parent.localPosition.y > transform.localPosition.y + WINDOW_HALF_SIZE)
		{
			GetComponent<Collider>().enabled = false;
		}
		else if (clipRange.y - parent.localPosition.y < transform.localPosition.y - WINDOW_HALF_SIZE)
		{
			GetComponent<Collider>().enabled = false;
		}
		else
		{
			GetComponent<Collider>().enabled = true;
		}
	}

	public void InfoUpdate(GameObject in_eventReceiver, string callName, ItemElement ele, int in_index)
	{
		eventReceiver = in_eventReceiver;
		callWhenSelected = callName;
		element = ele;


		index = in_index;

		ItemNameLabel.text = element.jpName;
		ItemEffectLabel.text = ItemBagUIManager.ItemEffectGet(element);
		itemIcon.SetItemInfo(element);

		ItemElementFixEquipElement fixElement = ele.GetElementFixEquipElement();
		if (fixElement != null)
		{
			ElementIcon.enabled = true;
			ElementIcon.spriteName = fixElement.GetElementIconPath();
		}
		else
		{
			ElementIcon.enabled = false ;
		}

		CommonParts.SetInfo(element, false);
	}

	private void OnClick()
	{
		// The receiver gets this row and can call GetInfos; no error is raised if the method is
		// missing.
		eventReceiver.SendMessage(callWhenSelected, this, SendMessageOptions.DontRequireReceiver);
	}

	public void BackColorCheck(int in_index)
	{
		// The sprite and colour are changed only on a state change, so repeated calls with the
		// same index leave the row unchanged.
		if (Background.spriteName != NON_SELECT_SPRITE && index != in_index)
		{
			Background.spriteName = NON_SELECT_SPRITE;
			Background.color = NON_SELECT_COLOR;
		}
		else if (Background.spriteName != SELECT_SPRITE && index == in_index)
		{
			Background.spriteName = SELECT_SPRITE;
			Background.color = SELECT_COLOR;
		}
	}
}
