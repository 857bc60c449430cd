/*
 * Plants the item given by item_id and item_uid in the selected frame. Plant runs by coroutine
 * once the status manager has been set.
 */
using UnityEngine;

namespace GuildRoomField
{
	public interface IPlantManager
	{
		int item_id { get; set; }
		long item_uid { get; set; }
		ISelectFrameManager select_frame_manager { get; set; }
		IStatusManager status_manager { get; set; }
		Coroutine Plant(System.Action<ServerApiResult> dst);
	}
}
