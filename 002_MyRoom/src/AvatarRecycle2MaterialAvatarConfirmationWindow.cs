/*
 * Lists a base avatar and its material avatars and routes button clicks to callbacks that the
 * owning screen registers. Awake fills the fixed labels from the string table and creates the
 * callback dictionary. The dictionary is keyed by the clicked child's GameObject name. SetItems
 * looks up display names in the global item data: the name label gets the item the recycle
 * produces, and the scrolling description lists the base item and then each material.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 素材アバター確認ウィンドウ
/// </summary>
public class AvatarRecycle2MaterialAvatarConfirmationWindow : UiPanelControl
{
	[SerializeField] UILabel m_title_label = default;
	[SerializeField] UILabel m_product_label = default;
	[SerializeField] UILabel m_item_name_label = default;
	[SerializeField] UILabel m_material_label = default;
	[SerializeField] UILabel m_message_label = default;
	[SerializeField] UILabel m_recycle_button_label = default;
	[SerializeField] UILabel m_back_button_label = default;
	[SerializeField] ItemDescPanel m_desc_panel = default;

	CompactDictionary<string, System.Action> m_button_click_call_back = default;


	/// <summary>
	/// コンストラクタ
	/// </summary>
	public AvatarRecycle2MaterialAvatarConfirmationWindow()
	{
		// None.
	}
	protected override void Awake()
	{
		base.Awake();

		// The dictionary is created here in Awake, so AddButtonClickCallBack must not be called
		// before this object has awoken.
		m_title_label.text = StringTable.GetStringTable(StringTable.TableData.ST_1001_adtitle);
		m_button_click_call_back = new CompactDictionary<string, System.Action>();

		m_product_label.text = StringTable.GetStringTable(StringTable.TableData.ST_1153_arp_recycleProduct);
		m_item_name_label.text = string.Empty;
		m_material_label.text = StringTable.GetStringTable(StringTable.TableData.ST_1154_arp_recycleMaterial);
		m_message_label.text = StringTable.GetStringTable(StringTable.TableData.ST_1155_arp_recycleMessage);
		m_recycle_button_label.text = StringTable.GetStringTable(StringTable.TableData.ST_1156_arp_recycle);
		m_back_button_label.text = StringTable.GetStringTable(StringTable.TableData.ST_0001_back);
	}

	public override void OnChildClick(GameObject component)
	{
		// A click on a child with no registered name is ignored.
		if (m_button_click_call_back.ContainsKey(component.name))
		{
			m_button_click_call_back[component.name].Invoke();
		}
	}

	public void AddButtonClickCallBack(string button_name, System.Action call_back)
	{
		// The first callback registered for a name wins, and later registrations for the same name
		// are dropped without notice.
		if (m_button_click_call_back.ContainsKey(button_name))
		{
			return;
		}
		m_button_click_call_back.Add(button_name, call_back);
	}

	public void SetItems(AvatarRecycle2Manager.MaterialItemInfo base_item, AvatarRecycle2Manager.MaterialItemInfo[] material_items)
	{
		AvatarRecycle2Element base_element = GlobalResources.GLOBAL_RESOURCES.avatarRecycle2Data.find(base_item.id);

		ItemData itemData = GlobalResources.GLOBAL_RESOURCES.itemData;
		ItemElement ingredient;
		// The product name comes from the base item's recycle entry (create_item), not from
		// base_item.item_no.
		ingredient = itemData.find(base_element.create_item);
		m_item_name_label.text = ingredient.jpName;

		ingredient = itemData.find(base_item.item_no);

		// The description holds one name per line with the base item first; for base X and
		// materials Y and Z it reads "X\nY\nZ".
		string text = ingredient.jpName;
		AvatarRecycle2Manager.MaterialItemInfo info;
		AvatarRecycle2Manager.MaterialItemInfo[] list = material_items;
		int i = 0;
		for (; i < list.Length; i++)
		{
			info = list[i];
			ingredient = itemData.find(info.item_no);
			text += "\n" + ingredient.jpName;
		}
		m_desc_panel.DescText = text;
		// The scroll position goes back to the top so the new list starts from its first line.
		m_desc_panel.ScrollReset();
	}

	public GameObject[] GetForcusObjectList()
	{
		List<GameObject> l_list = new List<GameObject>();

		l_list.AddRange(m_desc_panel.GetFocusObjList());
		// The parents of the button labels are collected, which makes the buttons focusable, and
		// they come after the description panel's objects.
		l_list.Add(m_recycle_button_label.gameObject.transform.parent.gameObject);
		l_list.Add(m_back_button_label.gameObject.transform.parent.gameObject);

		return l_list.ToArray();
	}
}
