/*
 * Fetches the room's PlacementData by coroutine and passes it to a callback.
 */
using System;
using UnityEngine;

namespace GuildRoomEdit
{
	public interface IPlacementFurnitureManager
	{
		Coroutine GetPlacementFurniture(Action<PlacementData> dst);
	}
}
