/*
 * Builds the base-item selection step of the recycle screen. Start fills the select window with
 * one bar per possessed item and matching recycle element, adds three category filters, and wires
 * the back and select buttons to the manager. Selecting a bar calls CallBackFunction, which shows
 * the element's create_item in the result window, or item 0 when nothing is selected. CanRecycle
 * counts possible materials, GetBaseItem passes the selection on, and SetForcus keeps one focus
 * component over both windows.
 */
using System.Collections.Generic;

using UnityEngine;

public class AvatarRecycle2BaseAvatarSelect : UiPanelControl, GenericCallBack<AvatarRecycle2AvatarBar.BarMetaData>
{
	[SerializeField]private AvatarRecycle2AvatarSelectWindow m_select_window;
	[SerializeField]private AvatarRecycle2RecycleResultWindow m_result_window;
	
	private AvatarRecycle2Manager m_manager = null;
	private UIFocusableComponent m_focus = null;

	protected override void Awake()
	{
		base.Awake();
		
		// The manager must be on the direct parent object, and Start and the button callbacks
		// depend on m_manager being set here first.
		m_manager = transform.parent.gameObject.GetComponent<AvatarRecycle2Manager>();
	}
	
	private void Start()
	{
		m_select_window.title_label_text = StringTable.GetStringTable((StringTable.TableData)2311);
		m_select_window.category_button_label_text = StringTable.GetStringTable((StringTable.TableData)2313) + "/" + StringTable.GetStringTable((StringTable.TableData)2314);

		{
			// The first filter accepts every bar, and the other two keep bars whose
			// item_info.filter is eWAREHOUSE or eBAG. The casts assume every list object is a
			// BarMetaData.
			ScrollBarPagePanel.FilterInfo[] category_filter = new ScrollBarPagePanel.FilterInfo[]
			{
				new ScrollBarPagePanel.FilterInfo
				(
					StringTable.GetStringTable((StringTable.TableData)2312),
					(object obj) => { return true; }
				),
				new ScrollBarPagePanel.FilterInfo
				(
					StringTable.GetStringTable((StringTable.TableData)2313),
					(object obj) => { return ((AvatarRecycle2AvatarBar.BarMetaData)obj).item_info.filter == AvatarRecycle2Manager.ListBoxFilter.eWAREHOUSE; }
				),
				new ScrollBarPagePanel.FilterInfo
				(
					StringTable.GetStringTable((StringTable.TableData)2314),
					(object obj) => { return ((AvatarRecycle2AvatarBar.BarMetaData)obj).item_info.filter == AvatarRecycle2Manager.ListBoxFilter.eBAG; }
				)
			};

			List<AvatarRecycle2AvatarBar.BarMetaData> bar_meta_list = new List<AvatarRecycle2AvatarBar.BarMetaData>();

			/* アイテムの参照先：possessed_itemsデータ */
			foreach (AvatarRecycle2Manager.MaterialItemInfo item in m_manager.possessed_items)
			{
				// A possessed item gets one bar for each element whose base_item equals its
				// item_no, so an item that matches two elements appears twice, each with its own
				// element id.
				foreach (AvatarRecycle2Element elem in GlobalResources.GLOBAL_RESOURCES.avatarRecycle2Data.elements)
				{
					/* 必須装備 */
					if (item.item_no != elem.base_item) continue; 

					// The element id takes the place of the item id here, and Init and
					// CallBackFunction later look it up with HINT_ID.
					AvatarRecycle2Manager.MaterialItemInfo barItem = new AvatarRecycle2Manager.MaterialItemInfo(elem.id, item.item_uid, item.item_no, item.filter);
					AvatarRecycle2AvatarBar.BarMetaData newMetaData = new AvatarRecycle2AvatarBar.BarMetaData(barItem, this);
					bar_meta_list.Add(newMetaData);
				}
			}

			m_select_window.InitListBox
			(
				category_filter,
				bar_meta_list.ToArray(),
				() => 
				{
					/* Forcusは自身をトップに */
					SetForcus();
					
					// Once the list is built, the top bar is marked as selected. If the list is
					// empty, the result window is set to item 0 instead.
					AvatarRecycle2AvatarBar.BarMetaData barData = m_select_window.GetTopBarData();
					if (barData != null)
					{
						AvatarRecycle2AvatarBar selectBar = barData.bar.GetComponent<AvatarRecycle2AvatarBar>();
                        if (selectBar != null) selectBar.IsSelected = true;
					}
					else m_result_window.SetItem(0);

					m_select_window.select_button_active_flag = (m_select_window.GetSelectBarData() != null);
				}
			);
		}
		
		{
			m_select_window.select_button_label_text = StringTable.GetStringTable((StringTable.TableData)2315);
			m_select_window.back_button_label_text = StringTable.GetStringTable((StringTable.TableData)1);

			m_select_window.AddButtonClickCallBack
			(
				"BackButton",
				() =>
				{
					m_manager.CloseUI();
				}
			);

			m_select_window.AddButtonClickCallBack
			(
				"SelectButton",
				() =>
				{
					m_manager.ChangeMaterialAvatarSelect();
				}
			);
		}
	}
	
	public void Init()
	{
		// Coming back to this step with nothing selected clears the result window to item 0 but
		// still rebuilds focus.
		if (m_select_window.GetSelectBarData() == null)
		{
			m_result_window.SetItem(0);
			
			SetForcus();
			return;
		}
		
		int new_item_id = GlobalResources.GLOBAL_RESOURCES.avatarRecycle2Data.find(m_select_window.GetSelectBarData().item_info.id, AvatarRecycle2Data.SearchType.HINT_ID).create_item;
		m_result_window.SetItem(new_item_id);
		
		SetForcus();
	}

	public void CallBackFunction(AvatarRecycle2AvatarBar.BarMetaData meta_data)
	{
		AvatarRecycle2AvatarBar.BarMetaData selectBarData = m_select_window.GetSelectBarData();
		m_select_window.select_button_active_flag = (selectBarData != null);
		if (selectBarData == null)
		{
			m_result_window.SetItem(0);
			return;
		}

		int new_item_id = GlobalResources.GLOBAL_RESOURCES.avatarRecycle2Data.find(meta_data.item_info.id, AvatarRecycle2Data.SearchType.HINT_ID).create_item;
		m_result_window.SetItem(new_item_id);
	}
	
	/// <summary>
	/// Returns the ids of elements that use info's item as their base and have enough materials. A
	/// material is another possessed item (different uid) whose kind and subkind match and that is
	/// not the element's create_item. For example, with cost_amount 2 and three such items, remain
	/// reaches 3 and the id is kept. An empty array means no element qualifies.
	/// </summary>
	public int[] CanRecycle(AvatarRecycle2Manager.MaterialItemInfo info)
	{
		AvatarRecycle2Manager.MaterialItemInfo[] base_items = m_manager.possessed_items;
		AvatarRecycle2Element[] elements = GlobalResources.GLOBAL_RESOURCES.avatarRecycle2Data.elements; 

		List<int> result = new List<int>();

		foreach (AvatarRecycle2Element elem in elements)
		{
			if (elem.base_item != info.item_no) continue;

			int remain = 0;
			for (int i = 0; i < base_items.Length; ++i)
			{
				// Skipping by uid stops the base item from counting as its own material, while
				// other copies with the same item_no still count.
				if (info.item_uid == base_items[i].item_uid) continue;

				var item = GlobalResources.GLOBAL_RESOURCES.itemData.find(base_items[i].item_no);
				if (elem.material_category != item.itemKind) continue;
				if (elem.material_sub_category != item.itemsubKind) continue;
				if (elem.create_item == item.itemNo) continue;

				remain++;
			}

			if (remain < elem.cost_amount) continue;

			result.Add(elem.id);
		}

		return result.ToArray();
	}

	public AvatarRecycle2Manager.MaterialItemInfo GetBaseItem()
	{
		AvatarRecycle2AvatarBar.BarMetaData selectData = m_select_window.GetSelectBarData();
		if (selectData == null) return null;

		return selectData.item_info;
	}
	
	private void SetForcus()
	{
		List<GameObject> focus_objects = new List<GameObject>();
		focus_objects.AddRange(m_select_window.GetForcusObjectList());
		focus_objects.AddRange(m_result_window.GetForcusObjectList());

		// The previous focus object is destroyed before a new one is made, so repeated calls leave
		// only one.
		if (m_focus != null) Destroy(m_focus.gameObject);
		m_focus = UIFocusableComponent.CreateAndSetFocus(focus_objects.ToArray(), UIFocusableComponent.OperationMode.NORMAL, this.gameObject);
	}

    public override void OnBackKey()
    {
        m_manager.CloseUI();
    }
}
