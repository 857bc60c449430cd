/*
 * Sets the movable grid bounds and the grid-to-world conversion for a room size looked up by id;
 * an unknown id leaves the base class's values untouched.
 */
using GuildRoom;

namespace MyRoomEdit {
	/// <summary>
	/// 家具移動マネージャクラス.
	/// </summary>
	public class FurnitureMoveManager : GuildRoomEdit.FurnitureMoveManager {
		public FurnitureMoveManager(int room_size_id) {
			MyRoomSizeElement room_size_element = GlobalResources.GLOBAL_RESOURCES.myRoomSizeData.Find(room_size_id);
			if (room_size_element != null) {
				int width = room_size_element.grid_count_x;
				int height = room_size_element.grid_count_y;
				// Bounds are cell indices centred on zero, and C# division truncates toward zero,
				// so width 5 gives -2..2, while width 6 gives -3..3 before the even-width trim
				// below leaves -3..2, six cells.
				int left_half_width = -width / 2;
				int right_half_width = -left_half_width;
				int top_half_height = -height / 2;
				int bottom_half_height = -top_half_height;

				// 偶数幅調整
				// マスの境界が格子線である場合
				if (width % 2 == 0) {
					right_half_width--;
				}
				// 偶数奥行調整
				// マスの境界が格子線である場合
				if (height % 2 == 0) {
					bottom_half_height--;
				}

				this.grid_world.field_left = left_half_width;
				this.grid_world.field_right = right_half_width;
				this.grid_world.field_top = top_half_height;
				this.grid_world.field_bottom = bottom_half_height;

				this.converter.grid_size = room_size_element.grid_size;
				this.converter.first_gird_position = room_size_element.first_grid_position;
			}
		}
	}
}
