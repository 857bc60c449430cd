/*
 * Fetches the owned seeds and the ids of seeds not owned, both by coroutine.
 */
using UnityEngine;

namespace GuildRoomField
{
	public interface ISeedManager
	{
		Coroutine GetSeeds(System.Action<PossessionSeedInfo[]> dst);
		Coroutine GetNotPossessionSeeds(System.Action<int[]> dst);
	}
}
