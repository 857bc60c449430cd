/*
 * Runs the material-selection step of avatar recycling. Init reads the target recipe and fills the
 * select window's list box with one bar per possessed item, under three filters that share
 * BaseFilter. Choosing a bar triggers a callback object that moves it into the list window, and
 * the select button is enabled only while that list reports it is full. Awake must run before Init
 * and Start, because they use the manager cached from the parent object.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// アバターリサイクル2の素材選択ウィンドウ.
/// </summary>
public class AvatarRecycle2MaterialAvatarSelect : UiPanelControl
{
	/// <summary>
	/// 選択ウィンドウ.
	/// </summary>
	[SerializeField]
	private AvatarRecycle2AvatarSelectWindow m_select_window = null;

	/// <summary>
	/// リストウィンドウ.
	/// </summary>
	[SerializeField]
	private AvatarRecycle2MaterialAvatarListWindow m_list_window = null;

	/// <summary>
	/// Manager.
	/// </summary>
	private AvatarRecycle2Manager m_manager = null;

	/// <summary>
	/// コンポーネント制御クラス.
	/// </summary>
	private UIFocusableComponent m_focus = null;

	/// <summary>
	/// Awake.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		// The manager is read from the direct parent only, and Init, BaseFilter and both button
		// callbacks dereference it, so this panel must sit directly under the object holding
		// AvatarRecycle2Manager.
		this.m_manager = this.transform.parent.gameObject.GetComponent<AvatarRecycle2Manager>();
	}

	/// <summary>
	/// Start.
	/// </summary>
	private void Start()
	{
		this.m_select_window.title_label_text = StringTable.GetStringTable(2318);
		// Joins the warehouse and bag labels with a middle dot; these are the same table entries
		// used for filters 1 and 2.
		this.m_select_window.category_button_label_text = StringTable.GetStringTable(2313) + "・" + StringTable.GetStringTable(2314);
		this.m_select_window.AddButtonClickCallBack("back_button", () =>
			{
				this.m_manager.ChangeBaseAvatarSelect();
			}
		);
		this.m_select_window.AddButtonClickCallBack("select_button", () =>
			{
				this.m_manager.ChangeMaterialAvatarConfirmation();
			}
		);
		this.m_select_window.back_button_label_text = StringTable.GetStringTable(1);
		this.m_select_window.select_button_label_text = StringTable.GetStringTable(2319);
	}

	/// <summary>
	/// Init.
	/// </summary>
	/// <param name="id">Element ID.</param>
	public void Init(int id)
	{
		AvatarRecycle2Element element = GlobalResources.GLOBAL_RESOURCES.avatarRecycle2Data.find(id);

		// The looked-up element is used without a null check, so an id with no entry throws here.
		this.Init(element.create_item, element.base_item, element.material_category, element.material_sub_category, element.cost_amount);
	}

	/// <summary>
	/// Init.
	/// </summary>
	/// <param name="create_item_no">Create item no.</param>
	/// <param name="base_item_no">Base item no.</param>
	/// <param name="cost_amount">Consumption possible amount of material item.</param>
	public void Init(int create_item_no, int base_item_no, int item_kind, int item_sub_kind, int cost_amount)
	{
		// Filter 0 shows everything BaseFilter accepts, while filters 1 and 2 further restrict it
		// to warehouse or bag items.
		ScrollBarPagePanel.FilterInfo[] item_filter_info = new ScrollBarPagePanel.FilterInfo[3];
		item_filter_info[0] = new ScrollBarPagePanel.FilterInfo(StringTable.GetStringTable(2312), delegate(object obj)
			{
				return this.BaseFilter(create_item_no, item_kind, item_sub_kind, (AvatarRecycle2AvatarBar.BarMetaData)obj);
			}
		);
		item_filter_info[1] = new ScrollBarPagePanel.FilterInfo(StringTable.GetStringTable(2313), delegate(object obj)
			{
				AvatarRecycle2AvatarBar.BarMetaData meta_data = (AvatarRecycle2AvatarBar.BarMetaData)obj;
				return (this.BaseFilter(create_item_no, item_kind, item_sub_kind, meta_data) &&
						meta_data.item_info.filter == AvatarRecycle2Manager.ListBoxFilter.eWAREHOUSE);
			}
		);
		item_filter_info[2] = new ScrollBarPagePanel.FilterInfo(StringTable.GetStringTable(2314), delegate(object obj)
			{
				AvatarRecycle2AvatarBar.BarMetaData meta_data = (AvatarRecycle2AvatarBar.BarMetaData)obj;
				return (this.BaseFilter(create_item_no, item_kind, item_sub_kind, meta_data) &&
						meta_data.item_info.filter == AvatarRecycle2Manager.ListBoxFilter.eBAG);
			}
		);

		AvatarRecycle2Manager.MaterialItemInfo[] possessed_items = this.m_manager.possessed_items;
		// One bar is made per possessed item, in the same order; nothing is dropped here, because
		// the filter delegates decide visibility later.
		AvatarRecycle2AvatarBar.BarMetaData[] item_data = new AvatarRecycle2AvatarBar.BarMetaData[possessed_items.Length];

		for (int ii = 0; ii < item_data.Length; ii++)
		{
			item_data[ii] = new AvatarRecycle2AvatarBar.BarMetaData();
			item_data[ii].item_info = possessed_items[ii];
		}

		// One callback instance is shared by every bar, since it holds only the two window
		// references.
		AvatarRecycle2MoveDataAvatarSelectToAvatarList test = new AvatarRecycle2MoveDataAvatarSelectToAvatarList(m_select_window, m_list_window);
		for (int ii = 0; ii < item_data.Length; ii++)
			item_data[ii].event_receiver_active = test;
		// The list window is set up before the list box, so IsFullyInList in the completion
		// delegate checks against this recipe's create item and cost.
		this.m_list_window.Init(create_item_no, cost_amount);
		this.m_select_window.InitListBox(item_filter_info, item_data, delegate()
			{
				// The select button is enabled only when the list window reports it is full.
				this.m_select_window.select_button_active_flag = this.m_list_window.IsFullyInList();
				this.SetForcus();
			}
		);
		this.SetForcus();
	}

	/// <summary>
	/// 素材アバターのフィルタ.
	/// </summary>
	/// <param name="create_item_no">生成アイテム番号.</param>
	/// <param name="item_kind">アイテム種別.</param>
	/// <param name="item_sub_kind">アイテムサブ種別.</param>
	/// <param name="meta_data">バー情報.</param>
	private bool BaseFilter(int create_item_no, int item_kind, int item_sub_kind, AvatarRecycle2AvatarBar.BarMetaData meta_data)
	{
		// Compares unique ids, so only the chosen base item itself is excluded, while another
		// owned copy with the same item number can still pass.
		if (meta_data.item_info.item_uid == this.m_manager.select_base_item.item_uid)
			return false;

		// The element is used without a null check, so an item number with no entry throws.
		ItemElement element = GlobalResources.GLOBAL_RESOURCES.itemData.find(meta_data.item_info.item_no);

		if (element.itemKind != item_kind)
			return false;

		if (element.itemsubKind != item_sub_kind)
			return false;

		// Rejects copies of the item being created, then recyclable items, then items whose trade
		// flag is 1.
		if (element.itemNo == create_item_no)
			return false;

		if (element.isRecycle)
			return false;

		if(element.isTrade == 1)
			return false;

		return true;
	}

	/// <summary>
	/// リストに入っているアイテム情報を取得する
	/// </summary>
	public AvatarRecycle2Manager.MaterialItemInfo[] GetMaterialItems()
	{
		// Item info is returned in the list window's order, and an empty list gives an empty
		// array.
		AvatarRecycle2AvatarBar.BarMetaData[] items = this.m_list_window.GetItems();

		AvatarRecycle2Manager.MaterialItemInfo[] infos = new AvatarRecycle2Manager.MaterialItemInfo[items.Length];
		for (int ii = 0; ii < items.Length; ii++)
			infos[ii] = items[ii].item_info;

		return infos;
	}

	/// <summary>
	/// フォーカス制御
	/// </summary>
	private void SetForcus()
	{
		List<GameObject> forcus_obj_list = new List<GameObject>();
		forcus_obj_list.AddRange(this.m_select_window.GetForcusObjectList());

		// The previous focus component is destroyed first, because this runs after Init and again
		// on every list box callback and would otherwise leave a component behind on each call.
		if (this.m_focus != null)
			GameObject.Destroy(this.m_focus.gameObject);

		forcus_obj_list.AddRange(this.m_list_window.GetForcusObjectList());

		// Select-window objects come before list-window objects in the horizontal focus order.
		this.m_focus = UIFocusableComponent.CreateAndSetFocus(forcus_obj_list.ToArray(), UIFocusableComponent.OperationMode.HORIZONTAL, this.gameObject);
	}

	/// <summary>
	/// バック処理
	/// </summary>
	public override void OnBackKey()
	{
		// Matches back_button, returning to base-avatar selection.
		this.m_manager.ChangeBaseAvatarSelect();
	}
}
