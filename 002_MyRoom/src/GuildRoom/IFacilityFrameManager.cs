/*
 * Fetches facility frame info as FacilityPeltaTrofo records through a callback.
 */
using UnityEngine;

namespace GuildRoom
{
	public interface IFacilityFrameManager
	{
		Coroutine GetFacilityFrameInfo(System.Action<FacilityPeltaTrofo[]> dst);
	}
}
