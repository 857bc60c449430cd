/*
 * Extends harvesting with a coroutine that accepts guild room materials. The successful and failed
 * results are exposed as HarvestInfo arrays.
 */
using UnityEngine;
using GuildRoomField;

namespace GuildRoomMining
{
	public interface IMiningManager : IHarvestManager
	{
		Coroutine AcceptGuildRoomMaterial(System.Action dst);
		HarvestInfo[] success_guild_room_materials { get; }
		HarvestInfo[] failure_guild_room_materials { get; }
	}
}
