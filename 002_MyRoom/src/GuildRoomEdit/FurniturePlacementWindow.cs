/*
 * Window that lists one pattern bar followed by one bar per placement slot of a furniture
 * category, with a preview shown through its own camera. Awake wires the close and placement
 * buttons to window changes and creates the preview camera. SetWindowFactory must come after
 * Awake, because it looks up the components Awake added. SetPlacementInfo fills the scroll list,
 * clicks its first bar and rebuilds focus. Bar commands then update the right title, the placement
 * button's target and the preview camera.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GuildRoomEdit {
public class FurniturePlacementWindow : UiPanelControl
{
	public static readonly string kResourcePath = "AdvBox/GuildRoomEdit/FurniturePlacementWindow";

	[SerializeField] private UILabel m_left_title_label;
	[SerializeField] private UILabel m_close_button_label;
	[SerializeField] private UILabel m_placement_button_label;
	[SerializeField] private UILabel m_right_title_label;

	[SerializeField] private MultiTypeBarListManager m_scroll_panel;

	[SerializeField] private Transform m_top_left;
	[SerializeField] private Transform m_bottom_right;
	[SerializeField] private GameObject m_camera_prefab;

	private UIFocusableComponent m_focus;
	private Camera m_camera;

	protected UILabel left_title_label
	{
		get { return m_left_title_label; }
	}

	protected UILabel right_title_label
	{
		get { return m_right_title_label; }
	}

	protected UILabel placement_button_label
	{
		get { return m_placement_button_label; }
	}


	protected Camera camera 
	{
		get { return m_camera; }
	}

	protected MultiTypeBarListManager scroll_panel
	{
		get { return m_scroll_panel; }
	}

	protected override void Awake()
	{
		base.Awake();

		// The close button targets window type 0 and the placement button starts at 14;
		// PatternBarCommand may later change the placement target.
		m_close_button_label.transform.parent.gameObject.AddComponent<ChangeWindowComponent>().Set(gameObject, 0);
		m_placement_button_label.transform.parent.gameObject.AddComponent<ChangeWindowComponent>().Set(gameObject, 14);

		// The camera is instantiated as a separate root object, so OnDestroy has to destroy it
		// explicitly.
		m_camera = Instantiate(m_camera_prefab).GetComponent<Camera>();
		var viewport = m_camera.GetComponent<UIViewport>();
		viewport.topLeft = m_top_left;
		viewport.bottomRight = m_bottom_right;
		// If no UI camera is found under the UI root, the viewport gets no source camera.
		var ui_camera = GameObject.Find(GameConstants.UI_ROOT_PATH + "UI Camera");
		if (ui_camera)
		{
			viewport.sourceCamera = ui_camera.GetComponent<Camera>();
		}
	}

	public void SetWindowFactory(IWindowFactory factory)
	{
		m_close_button_label.transform.parent.gameObject.GetComponent<ChangeWindowComponent>().window_factory = factory;
		m_placement_button_label.transform.parent.gameObject.GetComponent<ChangeWindowComponent>().window_factory = factory;
	}

	void Start()
	{
		m_close_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_placement_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;

		m_close_button_label.text  = StringTable.GetStringTable(StringTable.TableData.BUTTON_CLOSE);
		m_placement_button_label.text = StringTable.GetStringTable(StringTable.TableData.BUTTON_PLACEMENT);

		// Any later change to the scroll list rebuilds the focus set through UpdateFocus.
		m_scroll_panel.list_chagne_event = UpdateFocus;
		UpdateFocus();
	}

	public virtual void SetPlacementInfo(GuildRoom.Furniture pattern, CeilingWallPlaceInfo[] place_infos, FurnitureData.PlacementCategory category, ISelectPlacementManager select_placement_manager)
	{
		List<MultiTypeBarListManager.BarInfo> bars = new List<MultiTypeBarListManager.BarInfo>();
		var prefab = Resources.Load(GuildRoom.FurnitureBar.kResourcePath);

		GuildRoom.FurnitureBar.BarMetaData bar_meta = new GuildRoom.FurnitureBar.BarMetaData(); {
			bar_meta.furniture = pattern;
		}

		// The pattern bar is added first, so it always sits ahead of the slot bars.
		PatternBarCommand pattern_command = new PatternBarCommand(
			m_right_title_label, 
			m_placement_button_label.transform.parent.gameObject.GetComponent<ChangeWindowComponent>(), 
			m_camera);
		MultiTypeBarListManager.BarInfo info_2 = new MultiTypeBarListManager.BarInfo(); {
			info_2.bar_prefab = prefab;
			info_2.meta_data = bar_meta;
			info_2.command = pattern_command;
		}
		bars.Add(info_2);

		FurnitureData.PlacementInfo placement_info = FurnitureData.GetPlacementInfo(category);
		if(placement_info != null)
			m_left_title_label.text = placement_info.name;

		prefab = Resources.Load(FurniturePlacementBar.kResourcePath);

		FurniturePlacementBarCommand placement_command = new FurniturePlacementBarCommand(
			m_camera, 
			m_right_title_label, 
			m_placement_button_label.transform.parent.gameObject.GetComponent<ChangeWindowComponent>(), 
			select_placement_manager);

		// The slot count comes from global placement data for this category, not from place_infos,
		// so empty slots still get a bar.
		int bar_count = GlobalResources.GLOBAL_RESOURCES.furniturePlacementData.GetNumberPlaced((byte)category);
		FurniturePlacementBar.BarMetaData[] datas = new FurniturePlacementBar.BarMetaData[bar_count];
		for(int i = 0; i < bar_count; ++i)
		{
			// Each slot starts as a placeholder with furniture id and uid 0 and a 1-based
			// placement_no.
			datas[i] = new FurniturePlacementBar.BarMetaData();
			datas[i].place_info = new CeilingWallPlaceInfo();
			datas[i].place_info.furniture = new GuildRoom.Furniture();
			datas[i].place_info.furniture.id = 0;
			datas[i].place_info.furniture.uid = 0;
			datas[i].place_info.placement_no = i + 1;
			datas[i].category = category;
		}

		for(int i=0; i<place_infos.Length; ++i)
		{
			CeilingWallPlaceInfo place_info = place_infos[i];
			// A placed entry overwrites the placeholder at placement_no - 1, so placement_no must
			// lie between 1 and bar_count. With bar_count 3, an entry numbered 2 replaces
			// datas[1], and a repeated number keeps the last entry.
			datas[place_info.placement_no - 1].place_info = place_info;
		}

		for(int i = 0; i < bar_count; ++i)
		{
			MultiTypeBarListManager.BarInfo info_i = new MultiTypeBarListManager.BarInfo(); {
				info_i.bar_prefab = prefab;
				info_i.meta_data = datas[i];
				// All slot bars share one command instance, which receives the clicked bar on each
				// Execute.
				info_i.command = placement_command;
			}
			bars.Add(info_i);
		}
		m_scroll_panel.bar_infos = bars.ToArray();
		// Clicking the first bar runs the pattern command, which sets the right title, the
		// placement target and the preview.
		m_scroll_panel.FirstBarClick();

		UpdateFocus();
	}

	public override void OnChildClick(GameObject component)
	{
		// Children without a ButtonCommandComponent are ignored.
		var command = component.GetComponent<ButtonCommandComponent>();
		if (command != null)
		{
			command.Execute();
		}
	}

	public override void OnBackKey()
	{
		// The back key acts like the close button by running the command on that button's parent
		// object.
		m_close_button_label.transform.parent.GetComponent<ButtonCommandComponent>().Execute();
	}
	
	protected void UpdateFocus()
	{
		List<GameObject> objects = new List<GameObject>();
		objects.Add(m_close_button_label.transform.parent.gameObject);
		objects.Add(m_placement_button_label.transform.parent.gameObject);
		objects.AddRange(m_scroll_panel.GetFocusObjects());
		// The previous focus object is destroyed before a new one is made, so only one focus set
		// is active. Its order is the close button, then the placement button, then the list's
		// focus objects.
		if(m_focus != null)
		{
			Destroy(m_focus.gameObject);
		}
		m_focus = UIFocusableComponent.CreateAndSetFocus(objects.ToArray(), UIFocusableComponent.OperationMode.NORMAL, gameObject);
	}
	
	void OnDestroy()
	{ 
		if(m_camera != null)
		{
			Destroy(m_camera.gameObject);
		}
	}

	/// <summary>
	/// Command for the pattern bar. It copies the bar's name to the label and points the placement
	/// button at window type 14, or 15 when the furniture's placement category is 2. It also
	/// applies the furniture's preview setting to the preview camera.
	/// </summary>
	public class PatternBarCommand : IBarCommand
	{
		private UILabel m_label;
		private ChangeWindowComponent m_placement_button_command;
		private Camera m_preview_camera;
		private UIViewport m_viewport;

		public PatternBarCommand(UILabel label, ChangeWindowComponent placement_button_command, Camera preview_camera)
		{
			m_label = label;
			m_placement_button_command = placement_button_command;
			m_preview_camera = preview_camera;
			m_viewport = m_preview_camera.GetComponent<UIViewport>();
		}

		public void Execute(BarBase bar)
		{
			m_label.text = bar.GetComponent<GuildRoom.FurnitureBar>().name_label_text;

			var meta_data = (GuildRoom.FurnitureBar.BarMetaData)bar.MetaData;
			FurnitureElement element = meta_data.furniture.furniture_element;
			// Without a furniture element the label is still updated, but the placement target and
			// the preview keep their previous state.
			if(element == null)
				return;

			int scene_type = 14;

			byte category = element.placement_category;
			if(category == 1)
			{
				scene_type = 14;
			}
			else if(category == 2)
			{
				scene_type = 15;
			}

			m_placement_button_command.next_window_type = scene_type;

			PreviewSettingElement e = GetPreviewSettingElement(element);
			if(e != null)
			{
				e.PreviewSetting(m_preview_camera);
			}
		}

		/// <summary>
		/// Override this to pick a different preview setting; a null result skips the preview.
		/// </summary>
		protected virtual PreviewSettingElement GetPreviewSettingElement(FurnitureElement furniture)
		{
			return furniture.preview_element;
		}
	}
}
}
