/*
 * Holds the room's GuildRoomHouseLevelUpElement status and a coroutine that refreshes it.
 */
using System;
using UnityEngine;

namespace GuildRoom
{
	public interface IHousingStatusManager
	{
		GuildRoomHouseLevelUpElement status { get; }
		Coroutine UpdateHousingStatus(Action dst);
	}
}
