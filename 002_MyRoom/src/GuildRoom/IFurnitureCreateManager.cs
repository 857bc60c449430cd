/*
 * Adds the selected production frame, GP cost and key id to the selected category. CreateStart
 * then starts creation by coroutine and reports a ServerApiResult and a TimeSpan.
 */
using System;

namespace GuildRoom
{
	public interface IFurnitureCreateManager : ISelectCategoryManager
	{
		ISelectProductionSituationManager select_frame_manager { get; set; }
		int cost_gp { get; set; }
		int cost_key_id { get; set; }
		UnityEngine.Coroutine CreateStart(System.Action<ServerApiResult, TimeSpan> dst);
	}
}
