/*
 * Builds a furniture status preview, choosing the room-size-aware variant when the current room
 * size appears in the room size data.
 */
using UnityEngine;

namespace MyRoom
{
	public class FurnitureStatusPreviewInfoFactory: IStatusPreviewInfoFactory
	{
		public FurnitureStatusPreviewInfoFactory()
		{
			
		}
		public StatusPreviewInfo CreateStatusPreviewInfo( int furniture_id)
		{
			int size = MyRoomEdit.MyRoomEditManager.GetInstance ().room_size;

			StatusPreviewInfo ret = null;
			// A lookup miss (null) falls back to the size-independent preview.
			bool is_small = GlobalResources.GLOBAL_RESOURCES.myRoomSizeData.Find (size) != null;
			if (is_small) {
				ret = new MyRoomFurnitureStatusPreveiwInfo (furniture_id, size);
			} else {
				ret = new FurnitureStatusPreveiwInfo (furniture_id);
			}
			return ret;
		}
	}
}
