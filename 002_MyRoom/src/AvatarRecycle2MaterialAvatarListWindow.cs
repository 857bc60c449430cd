/*
 * Holds a fixed number of material slots, one for each unit of recycle cost, inside a scroll panel
 * that has a guide bar after the slots. Init rebuilds the slots as empty bars. AddItem fills them
 * in order, and DestroyItem empties one and shifts later entries forward so that slots 0 to
 * m_selected_count-1 stay filled. GetItems and GetForcusObjectList read those leading slots, and
 * IsFullyInList reports whether every slot is taken. Every empty slot carries a shared
 * EmptyBarClick receiver that clears its selected flag when clicked.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 素材アバターリストビュー
/// </summary>
public class AvatarRecycle2MaterialAvatarListWindow : UiPanelControl
{
	[SerializeField] ScrollBarPanel_lambda m_scroll_bar_panel = default;

	[SerializeField] ItemBarBase m_item_bar = default;
	[SerializeField] UILabel m_message_label = default;
	[SerializeField] UILabel m_title_label = default;


	WindowManager m_manager;

	/// <summary>
	/// The number of material slots and the most items that AddItem accepts; Init sets it.
	/// </summary>
	int m_cost_amount;
	/// <summary>
	/// How many leading slots in m_bar_list are filled.
	/// </summary>
	int m_selected_count;
	AvatarRecycle2GuideBar m_guide_bar;
	AvatarRecycle2AvatarBar[] m_bar_list;
	EmptyBarClick m_empty_bar_click;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public AvatarRecycle2MaterialAvatarListWindow()
	{
		// None.
	}

	protected override void Awake()
	{
		base.Awake();

		m_title_label.text = StringTable.GetStringTable(StringTable.TableData.ST_1157_arp_materialTitle);
		// m_cost_amount still holds zero here, and Init replaces this text when the item is found.
		m_message_label.text = string.Format(StringTable.GetStringTable(StringTable.TableData.ST_1152_arp_materialAvatarSelectMessage), m_cost_amount);

		// The WindowManager two levels up is used only to show the "list full" OK dialog.
		m_manager = transform.parent.parent.GetComponent<WindowManager>();
		m_scroll_bar_panel.InvertSelctionFlag = false;

		m_empty_bar_click = new EmptyBarClick();
	}

	public void Init(int item_no, int cost_amount)
	{
		ItemElement l_ingredient = GlobalResources.GLOBAL_RESOURCES.itemData.find(item_no);

		if (l_ingredient != null)
		{
			m_item_bar.NameLabel.text = l_ingredient.jpName;

			m_item_bar.SetItemIcon(l_ingredient);

			m_message_label.text = string.Format(StringTable.GetStringTable(StringTable.TableData.ST_1152_arp_materialAvatarSelectMessage), cost_amount);
		}
		else
		{
			m_item_bar.NameLabel.text = string.Empty;
			m_item_bar.IconSprite.spriteName = "icon_none";
			m_message_label.text = string.Empty;
		}

		// Clearing the panel first means repeated Init calls do not leave earlier bars behind.
		m_scroll_bar_panel.AllBarDestroy();

		AvatarRecycle2AvatarBar.BarMetaData l_empty_meta_data;

		// 空バー生成
		for (int i = 0; i < cost_amount; ++i)
		{
			m_scroll_bar_panel.AddDefBar(null, new AvatarRecycle2AvatarBar.BarMetaData());
		}

		m_bar_list = new AvatarRecycle2AvatarBar[cost_amount];
		// The bars are fetched before the guide bar is created, so the first cost_amount entries
		// are the material slots.
		GameObject[] bar_list = m_scroll_bar_panel.GetAllBarArray();
		for (int i = 0; i < cost_amount; ++i)
		{
			m_bar_list[i] = bar_list[i].GetComponent<AvatarRecycle2AvatarBar>();
			l_empty_meta_data = new AvatarRecycle2AvatarBar.BarMetaData();
			// Each slot gets its own empty meta data but shares one EmptyBarClick receiver.
			l_empty_meta_data.event_receiver_active = m_empty_bar_click;
			m_bar_list[i].MetaData = l_empty_meta_data;
		}

		// ガイドバー
		m_scroll_bar_panel.CreateAndSetBar<AvatarRecycle2GuideBar>(null, delegate (List<AvatarRecycle2GuideBar> list)
		{
			// The guide bar is requested with a count of 1, and the callback keeps the first bar
			// created.
			m_guide_bar = list[0];
		}, 1, "se_pick_cursor", this);

		m_scroll_bar_panel.ScrollReset(false);

		m_cost_amount = cost_amount;
		// The count resets because every slot was just recreated empty.
		m_selected_count = 0;
	}

	//========================================================================
	/// <summary>
	/// アイテムを登録
	/// </summary>
	/// <returns><c>true</c>, if item was added, <c>false</c> otherwise.</returns>
	/// <param name="meta_data">Meta data.</param>
	public bool AddItem(AvatarRecycle2AvatarBar.BarMetaData meta_data)
	{
		// With cost 2 and 2 already selected, the full dialog is shown and nothing is stored.
		if (m_selected_count >= m_cost_amount)
		{
			m_manager.ShowOKWindow(gameObject,
				StringTable.GetStringTable(StringTable.TableData.ST_1163_arp_materialSelectFullTitle),
				StringTable.GetStringTable(StringTable.TableData.ST_1164_arp_materialSelectFullMessage),
				-10f);
			return false;
		}

		m_guide_bar.name_label_text = StringTable.GetStringTable(StringTable.TableData.ST_1162_arp_listItemRecordsOn);
		// The item goes into the first free slot, because DestroyItem keeps the filled slots
		// packed at the front.
		m_bar_list[m_selected_count].MetaData = meta_data;

		m_selected_count++;
		return true;
	}

	/// <summary>
	/// アイテムを登録解除
	/// </summary>
	/// <param name="bar">Bar.</param>
	public void DestroyItem(GameObject bar)
	{
		AvatarRecycle2AvatarBar component = bar.GetComponent<AvatarRecycle2AvatarBar>();

		if (component == null)
		{
			return;
		}

		component.IsSelected = false;

		AvatarRecycle2AvatarBar.BarMetaData l_empty_meta_data;
		l_empty_meta_data = new AvatarRecycle2AvatarBar.BarMetaData();
		l_empty_meta_data.event_receiver_active = m_empty_bar_click;
		component.MetaData = l_empty_meta_data;

		// This compacts the list. For each empty slot among the counted ones, the next filled slot
		// after it moves into it and is emptied. With A, B, C selected and B removed, C moves to
		// slot 1 and slot 2 becomes empty.
		for (int i = 0; i < m_selected_count; ++i)
		{
			if (!m_bar_list[i].IsEmpty())
			{
				continue;
			}

			for (int j = i + 1; j < m_selected_count; ++j)
			{
				if (m_bar_list[j].IsEmpty())
				{
					continue;
				}

				m_bar_list[i].MetaData = m_bar_list[j].MetaData;

				AvatarRecycle2AvatarBar.BarMetaData l_moved_meta_data = new AvatarRecycle2AvatarBar.BarMetaData();
				l_moved_meta_data.event_receiver_active = m_empty_bar_click;
				m_bar_list[j].MetaData = l_moved_meta_data;
				break;
			}
		}

		// The count drops by one whichever bar was passed in, so the bar is expected to be one of
		// the filled slots.
		m_selected_count--;

		if (m_selected_count <= 0)
		{
			// The guide bar goes back to the "records off" text only after the last selected item
			// is removed.
			m_guide_bar.name_label_text = StringTable.GetStringTable(StringTable.TableData.ST_1161_arp_listItemRecordsOff);
		}
	}
	//========================================================================

	public AvatarRecycle2AvatarBar.BarMetaData[] GetItems()
	{
		AvatarRecycle2AvatarBar.BarMetaData[] meta_datas = new AvatarRecycle2AvatarBar.BarMetaData[m_selected_count];

		for (int i = 0; i < m_selected_count; ++i)
		{
			// MetaData is cast back to BarMetaData; these are the meta data objects that AddItem
			// stored, in slot order.
			meta_datas[i] = (AvatarRecycle2AvatarBar.BarMetaData)m_bar_list[i].MetaData;
		}
		return meta_datas;
	}

	public GameObject[] GetForcusObjectList()
	{
		// Only filled slots can take focus; with no selection the array is empty.
		GameObject[] obj_array = new GameObject[m_selected_count];
		for (int i = 0; i < m_selected_count; ++i)
		{
			obj_array[i] = m_bar_list[i].gameObject;
		}
		return obj_array;
	}

	public bool IsFullyInList()
	{
		return m_selected_count >= m_cost_amount;
	}


	//================================================================================
	//================================================================================
	//================================================================================

	class EmptyBarClick : GenericCallBack<AvatarRecycle2AvatarBar.BarMetaData>
	{
		/// <summary>
		/// Clicking an empty slot clears its selected flag, so an empty slot never stays selected.
		/// </summary>
		public void CallBackFunction(AvatarRecycle2AvatarBar.BarMetaData meta_data)
		{
			AvatarRecycle2AvatarBar l_bar = meta_data.bar.GetComponent<AvatarRecycle2AvatarBar>();

			l_bar.IsSelected = false;
		}
	}
}
