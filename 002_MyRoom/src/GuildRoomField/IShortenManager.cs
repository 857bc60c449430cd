/*
 * Shortens the selected frame by coroutine using the selected shortening item. Its three managers
 * can only be set, not read back.
 */
using UnityEngine;

namespace GuildRoomField
{
	public interface IShortenManager
	{
		ISelectFrameManager select_frame_manager { set; }
		ISelectShorteningItemManager select_shortening_item_manager { set; }
		IStatusManager status_manager { set; }
		Coroutine Shorten(System.Action<ServerApiResult> dst);
	}
}
