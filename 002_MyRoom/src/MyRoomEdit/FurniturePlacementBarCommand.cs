/*
 * Command run when a placement-slot bar is chosen: it looks up that slot's camera setup for the
 * current room size, points the preview camera at the slot, shows the bar's name and sets which
 * add window the placement button opens for the slot's category.
 */
using GuildRoomEdit;
using UnityEngine;
using GuildRoom;

namespace MyRoomEdit {
	/// <summary>
	/// 家具設置バー用コマンドクラス.
	/// </summary>
	public class FurniturePlacementBarCommand : IBarCommand {
		private Camera m_camera;

		private UILabel m_label;

		private ChangeWindowComponent m_placement_button_command; // 家具設置画面へ戻る用ボタンコマンド

	private ISelectPlacementManager m_select_placement_manager;

		private int m_room_size_id;

		public FurniturePlacementBarCommand(
				Camera camera,
				UILabel label,
				ChangeWindowComponent placement_button_command,
			ISelectPlacementManager select_placement_manager,
			int room_size_id) {
			this.m_camera = camera;
			this.m_label = label;

			this.m_placement_button_command = placement_button_command;
			
		this.m_select_placement_manager = select_placement_manager;
			this.m_room_size_id = room_size_id;
		}

		public virtual void Execute(BarBase bar) {
			GuildRoomEdit.FurniturePlacementBar.BarMetaData bar_meta_data = (GuildRoomEdit.FurniturePlacementBar.BarMetaData)bar.GetComponent<GuildRoomEdit.FurniturePlacementBar>().MetaData;
			// The lookup key is the room size, the slot's placement number and the category as a
			// byte; with no match, the camera and the selected slot stay as they were.
			MyRoomFurniturePlacementElement placement_element = GlobalResources.GLOBAL_RESOURCES.myRoomFurniturePlacementData.Find(
				this.m_room_size_id,
				bar_meta_data.place_info.placement_no,
				(byte)bar_meta_data.category);

			if (placement_element != null) {
				this.m_select_placement_manager.placement_no = bar_meta_data.place_info.placement_no;

				this.m_camera.transform.position = placement_element.camera_position;
				Vector3 look_position = placement_element.position;
				// Aiming at the target at camera height gives a level heading; the next lines keep
				// only that yaw, take the pitch from the record and zero the roll.
				look_position.y = this.m_camera.transform.position.y;
				this.m_camera.transform.LookAt(look_position);
				this.m_camera.transform.eulerAngles = new Vector3(placement_element.camera_rotate_x, this.m_camera.transform.eulerAngles.y, 0.0f);

				this.m_camera.fieldOfView = 60.0f;
			}

			this.m_label.text = bar.GetComponent<GuildRoomEdit.FurniturePlacementBar>().name_label_text;

			// Each category opens its own add window.
			FurnitureData.PlacementCategory category = bar_meta_data.category;
			// Any other category leaves the button's previous target window in place.
			if (category == FurnitureData.PlacementCategory.FLOOR) {
				this.m_placement_button_command.next_window_type = (int)IWindowFactory.Create.FloorFurnitureAddWindow;
			} else if (category == FurnitureData.PlacementCategory.WALL) {
				this.m_placement_button_command.next_window_type = (int)IWindowFactory.Create.WallFurnitureAddWindow;
			} else if (category == FurnitureData.PlacementCategory.CEILING) {
				this.m_placement_button_command.next_window_type = (int)IWindowFactory.Create.CeilingFurnitureAddWindow;
			}
	}
	}
}
