/*
 * Fills the placement window's scroll list for one category of the current room size: one bar for
 * the furniture pattern, then one bar per placement slot, with occupied slots showing their
 * furniture and the rest holding empty placeholders. Set room_size_id first, because both bar
 * commands and the slot count are read from it. After the list is set, the first bar is clicked to
 * select it and focus is refreshed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GuildRoom;
using GuildRoomEdit;

namespace MyRoomEdit {
public class FurniturePlacementWindow : GuildRoomEdit.FurniturePlacementWindow {
    public static readonly string kResourcePath = Module.gxp<string>(925834150u);
    
    private int m_room_size_id;
    
    public FurniturePlacementWindow() {
    }

    public int room_size_id {
        set {
            this.m_room_size_id = value;
        }
    }

    // 設置情報を設定する
    public override void SetPlacementInfo(GuildRoom.Furniture pattern, GuildRoomEdit.CeilingWallPlaceInfo[] place_infos, FurnitureData.PlacementCategory category, ISelectPlacementManager select_placement_manager) {
		List<MultiTypeBarListManager.BarInfo> bar_infos = new List<MultiTypeBarListManager.BarInfo>();
        // 設置バーロード
	UnityEngine.Object left_place_bar =  Resources.Load(GuildRoom.FurnitureBar.kResourcePath);
	UnityEngine.Object right_place_bar = Resources.Load(GuildRoomEdit.FurniturePlacementBar.kResourcePath);
	var right_command = new MyRoomPatternBarCommand(
			this.right_title_label,
			this.placement_button_label.transform.parent.gameObject.GetComponent<ChangeWindowComponent>(),
			this.camera,
		m_room_size_id);
	// The pattern bar pairs right_command with the FurnitureBar prefab; every slot bar shares
	// left_command and the FurniturePlacementBar prefab.
	var left_command = new FurniturePlacementBarCommand(
			this.camera,
			this.right_title_label,
			this.placement_button_label.transform.parent.gameObject.GetComponent<ChangeWindowComponent>(),
			select_placement_manager,
		m_room_size_id);	
	GuildRoom.FurnitureBar.BarMetaData furniture_bar_data = new GuildRoom.FurnitureBar.BarMetaData();
	furniture_bar_data.furniture = pattern;

		{
			MultiTypeBarListManager.BarInfo info = new MultiTypeBarListManager.BarInfo();
			info.bar_prefab = left_place_bar;
			info.meta_data = furniture_bar_data;
			info.command = right_command;
			bar_infos.Add(info);
		}

		// The slot count comes from placement data, not from place_infos, so slots without
		// furniture still get bars.
		int num_placed = GlobalResources.GLOBAL_RESOURCES.myRoomFurniturePlacementData.GetNumberPlaced(m_room_size_id, (byte)category);
		GuildRoomEdit.FurniturePlacementBar.BarMetaData[] place_bar_data = new GuildRoomEdit.FurniturePlacementBar.BarMetaData[num_placed];

		for (int j = 0; j < num_placed; j++) {
			// Placeholders carry furniture id 0 and uid 0 and 1-based placement numbers: slot j
			// holds number j + 1.
			place_bar_data[j] = new GuildRoomEdit.FurniturePlacementBar.BarMetaData() {
				place_info = new GuildRoomEdit.CeilingWallPlaceInfo() {
					furniture = new GuildRoom.Furniture() {
						id = 0,
						uid = 0L,
					},
					placement_no = j + 1,
				},
				category = category
			};
		}

		for (int i = 0, lim = place_infos.Length; i < lim; i++) {
			var place_info = place_infos[i];
			// Placement numbers are 1-based, so number 3 overwrites index 2; a number outside
			// 1..num_placed throws IndexOutOfRangeException.
			place_bar_data[place_info.placement_no - 1].place_info = place_info;
		}

		for (int j = 0; j < num_placed; j++) {
			MultiTypeBarListManager.BarInfo info = new MultiTypeBarListManager.BarInfo();
			info.bar_prefab = right_place_bar;
			info.meta_data = place_bar_data[j];
			info.command = left_command;
			bar_infos.Add(info);
		}

		this.scroll_panel.bar_infos = bar_infos.ToArray();
		// Index 0 is the pattern bar, so it is the one clicked first.
		this.scroll_panel.FirstBarClick();

		FurnitureData.PlacementInfo placement_info = FurnitureData.GetPlacementInfo(category);
		if (placement_info != null) {
			this.left_title_label.text = placement_info.name;
		}

		this.UpdateFocus();
	}

	public class MyRoomPatternBarCommand : GuildRoomEdit.FurniturePlacementWindow.PatternBarCommand {
		private MyRoomSizeElement m_room_size_element;

		public MyRoomPatternBarCommand(UILabel label, ChangeWindowComponent placement_button_command, Camera preview_camera, int room_size_id)
			: base(label, placement_button_command, preview_camera) {
			this.m_room_size_element = GlobalResources.GLOBAL_RESOURCES.myRoomSizeData.Find(room_size_id);
		}

		/// <summary>
		/// When the room size id matched no record, this falls back to the furniture's own preview
		/// element, not to the base command's choice.
		/// </summary>
		protected override PreviewSettingElement GetPreviewSettingElement(FurnitureElement furniture) {
			PreviewSettingElement ret = furniture.preview_element;
			if (this.m_room_size_element != null) {
				ret = this.m_room_size_element.GetPreviewSetting(furniture);
			}
			return ret;
		}
	}

}
}
