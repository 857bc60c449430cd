/*
 * A single row in a trade item list, showing an item's name, count, icon, rank and element. SetBag
 * fills the row from an inventory bag and marks it premium from the item data. For item kinds 2
 * and 3, it also starts a coroutine that later overwrites the name, effect text and element icon
 * with weapon or cloth details. Passing no bag, or calling SetOffMode directly, turns the row into
 * an empty slot. A click forwards the row's Index to a receiver through Unity's SendMessage, using
 * the object and method name given to SetEventReceiver.
 */
using System;
using UnityEngine;

public class TradeItemBar : MonoBehaviour
{
	[SerializeField]
	private UILabel m_ItemNameLabel;

	[SerializeField]
	private UILabel m_ItemNumLabel;

	[SerializeField]
	private UILabel m_ItemEffectLabel;

	[SerializeField]
	private UISprite m_ElementIcon;

	[SerializeField]
	private UIGrid m_RankRoot;

	[SerializeField]
	private UILabel m_SlashLabel;

	[SerializeField]
	private GameObject m_ItemIconRoot;

	/// <summary>
	/// OnClick sends only when this receiver is non-null and the method name is not empty.
	/// </summary>
	private GameObject m_EventReceiver;

	private string m_CallMethodName;

	private InventoryListResponsePacket.Bag? m_Bag;

	private ItemElement m_Element;

	private int m_SelectItemCount;

	private int m_Index;

	private bool m_IsPremium;

	protected ItemBarCommonParts CommonParts;

	private ItemIcon itemIcon;

	public InventoryListResponsePacket.Bag? Bag => m_Bag;

	public int SelectItemCount => m_SelectItemCount;

	public int Index
	{
		get
		{
			return m_Index;
		}
		set
		{
			m_Index = value;
		}
	}

	public bool IsPremium
	{
		get
		{
			return m_IsPremium;
		}
		set
		{
			m_IsPremium = value;
		}
	}

	public void SetEventReceiver(GameObject in_receiver, string in_methodName)
	{
		m_EventReceiver = in_receiver;
		m_CallMethodName = in_methodName;
	}

	public void SetLabel(string in_name, string in_effect)
	{
		m_ItemNameLabel.text = in_name;
		m_ItemEffectLabel.text = in_effect;
	}

	/// <summary>
	/// Every method that uses itemIcon depends on it having been created here, under
	/// m_ItemIconRoot.
	/// </summary>
	private void Awake()
	{
		CommonParts.GetRankIcon(m_RankRoot, m_SlashLabel);
		m_ElementIcon.enabled = false;
		itemIcon = global::ItemIcon.Create(m_ItemIconRoot.transform);
	}

	/// <summary>
	/// Greys the name and icon, and disables the row's collider, if there is one, so the row stops
	/// receiving clicks.
	/// </summary>
	public void ButtonOffMode(Color32 off_color)
	{
		m_ItemNameLabel.color = (Color)off_color;
		itemIcon.SetColor((Color)off_color);
		if (gameObject.GetComponent<Collider>() != null)
		{
			gameObject.GetComponent<Collider>().enabled = false;
		}
	}

	public void SetOffMode()
	{
		SetLabel(StringTable.GetStringTable((StringTable.TableData)3067), string.Empty);
		itemIcon.SetNonItemIcon();
		m_ElementIcon.enabled = false;
		m_IsPremium = false;
		// The count label may be unassigned, so it is checked before use.
		if (m_ItemNumLabel != null)
		{
			m_ItemNumLabel.enabled = false;
		}
		CommonParts.Reset();
	}

	/// <summary>
	/// Bag and count are stored even when the bag is null, so Bag and SelectItemCount still reflect
	/// the last call.
	/// </summary>
	public void SetBag(InventoryListResponsePacket.Bag? in_Bag, int in_itemNum)
	{
		m_Bag = in_Bag;
		m_SelectItemCount = in_itemNum;
		m_ElementIcon.enabled = false;
		if (!m_Bag.HasValue)
		{
			SetOffMode();
			return;
		}
		m_Element = GlobalResources.GLOBAL_RESOURCES.itemData.find(in_Bag.Value.itemNo);
		SetLabel(m_Element.jpName, string.Empty);
		if (m_ItemNumLabel != null)
		{
			m_ItemNumLabel.enabled = true;
			m_ItemNumLabel.text = m_SelectItemCount.ToString();
		}
		itemIcon.SetItemInfo(m_Element);
		// The row counts as premium only when the item's isTrade value is exactly 1.
		m_IsPremium = m_Element.isTrade == 1;
		CommonParts.SetInfoEx(in_Bag.Value);
		// The name set above is provisional for kinds 2 and 3. SetWeaponInfo or SetArmorInfo
		// replaces it once the coroutine delivers its data.
		if (m_Element.itemKind == 2)
		{
			StartCoroutine(CommonUtil.GetWeaponUniqueInfoInAuction(m_Bag.Value, 0L, delegate(CommonUtilBase.WeaponUniqueInfos weapon)
			{
				SetWeaponInfo(weapon);
			}));
		}
		else if (m_Element.itemKind == 3)
		{
			StartCoroutine(CommonUtil.GetClothUniqueInfoInAuction(m_Bag.Value, 0L, delegate(CommonUtilBase.ClothUniqueInfos cloth)
			{
				SetArmorInfo(cloth);
			}));
		}
	}

	public void SetWeaponInfo(CommonUtilBase.WeaponUniqueInfos weapon)
	{
		SetLabel(weapon.name, weapon.param);
		// The element icon is shown only for a non-empty sprite path; otherwise it is hidden
		// again.
		if (weapon.ElementIconPath != string.Empty)
		{
			m_ElementIcon.enabled = true;
			m_ElementIcon.spriteName = weapon.ElementIconPath;
		}
		else
		{
			m_ElementIcon.enabled = false;
		}
		CommonParts.SetInfoEx(weapon);
	}

	public void SetArmorInfo(CommonUtilBase.ClothUniqueInfos cloth)
	{
		SetLabel(cloth.name, cloth.param);
		if (cloth.ElementIconPath != string.Empty)
		{
			m_ElementIcon.enabled = true;
			m_ElementIcon.spriteName = cloth.ElementIconPath;
		}
		else
		{
			m_ElementIcon.enabled = false;
		}
		CommonParts.SetInfoEx(cloth);
	}

	private void OnClick()
	{
		if (m_EventReceiver != null && m_CallMethodName != string.Empty)
		{
			m_EventReceiver.SendMessage(m_CallMethodName, m_Index);
		}
	}
}
