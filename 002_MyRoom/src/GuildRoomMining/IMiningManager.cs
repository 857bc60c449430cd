using UnityEngine;
using GuildRoomField;

namespace GuildRoomMining
{
	public interface IMiningManager
	{
		ISelectFrameManager select_frame_manager { get; set; }
		CatalogItemInfo[] accept_items { get; }
		Coroutine UpdateAcceptItems(System.Action<ServerApiResult> dst);
		Coroutine AllDestroy(System.Action dst);
		Coroutine AcceptGuildRoomMaterial(System.Action dst);
		HarvestInfo[] success_guild_room_materials { get; }
		HarvestInfo[] failure_guild_room_materials { get; }
	}
}
