/*
 * Drives one shop gacha button: its turn type chooses the label text and which availability flags
 * enable it, and switching into or out of Free resizes and moves the button. Awake caches the
 * starting position that leaving Free restores, so it must run before the type leaves Free.
 */
using UnityEngine;

public class AcShopGachaTarnButton : MonoBehaviour
{
	public AcShopGachaTarnButton.GachaTarnType _GachaTarnType
	{
		get
		{
			return this.m_GachaTarnType;
		}
		set
		{
			this.SetGachaTarnType(value);
		}
	}

	public GachaSet _GachaSet
	{
		get
		{
			return this.m_GachaSet;
		}
	}

	private void Awake()
	{
		this.m_DefaultPos = this.transform.localPosition;
	}

	/// <summary>
	/// A null set is still stored but leaves the label and enabled state as they were. Because the
	/// text depends on the current type, changing the type afterwards does not refresh the label.
	/// </summary>
	public void SetGachaSet(GachaSet set)
	{
		this.m_GachaSet = set;
		if (set == null)
		{
			return;
		}
		if (this.m_GachaTarnType == AcShopGachaTarnButton.GachaTarnType.Normal)
		{
			this.m_Label.text = string.Format(StringTable.GetStringTable((StringTable.TableData)2629), set.stack, set.price);
			this.ButtonEnable(set.is_purchase_available && set.is_coin_available);
		}
		else if (this.m_GachaTarnType == AcShopGachaTarnButton.GachaTarnType.Ticket)
		{
			this.m_Label.text = string.Format(StringTable.GetStringTable((StringTable.TableData)2630), set.stack, set.price_gacha_point);
			this.ButtonEnable(set.is_purchase_available && set.is_ticket_available);
		}
		else
		{
			this.m_Label.text = StringTable.GetStringTable((StringTable.TableData)2610);
			this.ButtonEnable(set.is_purchase_available);
		}
	}

	/// <summary>
	/// Turning off this object's collider keeps the button from receiving hits, and the grey tint
	/// shows it as off.
	/// </summary>
	public void ButtonEnable(bool enable)
	{
		this.gameObject.GetComponent<Collider>().enabled = enable;
		if (enable)
		{
			this.m_Label.color = Color.white;
			this.m_Background.color = Color.white;
		}
		else
		{
			this.m_Label.color = this.OFF_BUTTON_COLOR;
			this.m_Background.color = this.OFF_BUTTON_COLOR;
		}
	}

	/// <summary>
	/// Only transitions that cross Free change the layout, so Normal to Ticket just updates the
	/// field. For example, Free to Ticket restores the cached x and sets the collider and
	/// background to 200 and the label to 220, while Ticket to Free sets x to 0 and all three
	/// widths to 600.
	/// </summary>
	private void SetGachaTarnType(AcShopGachaTarnButton.GachaTarnType type)
	{
		if (this.m_GachaTarnType == AcShopGachaTarnButton.GachaTarnType.Free)
		{
			if (type != AcShopGachaTarnButton.GachaTarnType.Free)
			{
				this.transform.SetLocalPosX(this.m_DefaultPos.x);
				BoxCollider componentInChildren = base.transform.GetComponentInChildren<BoxCollider>();
				componentInChildren.size = new Vector3(200f, componentInChildren.size.y, componentInChildren.size.z);
				this.m_Background.transform.SetLocalScaleX(200f);
				this.m_Label.lineWidth = 220;
			}
		}
		else if (type == AcShopGachaTarnButton.GachaTarnType.Free)
		{
			this.transform.SetLocalPosX(0f);
			BoxCollider componentInChildren2 = base.transform.GetComponentInChildren<BoxCollider>();
			componentInChildren2.size = new Vector3(600f, componentInChildren2.size.y, componentInChildren2.size.z);
			this.m_Background.transform.SetLocalScaleX(600f);
			this.m_Label.lineWidth = 600;
		}
		this.m_GachaTarnType = type;
	}

	[SerializeField]
	private UILabel m_Label;

	[SerializeField]
	private UISprite m_Background;

	[SerializeField]
	private AcShopGachaTarnButton.GachaTarnType m_GachaTarnType;

	private GachaSet m_GachaSet;

	/// <summary>
	/// Only its x is read, when leaving Free.
	/// </summary>
	private Vector3 m_DefaultPos;

	private readonly Color32 OFF_BUTTON_COLOR = new Color32(121, 121, 121, byte.MaxValue);

	public enum GachaTarnType
	{
		Normal,
		Ticket,
		Free
	}
}
