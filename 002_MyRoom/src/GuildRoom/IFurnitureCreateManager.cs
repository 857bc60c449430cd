using System;

namespace GuildRoom
{
	public interface IFurnitureCreateManager
	{
		ISelectProductionSituationManager select_frame_manager { get; set; }
		int furniture_category { get; set; }
		int cost_gp { get; set; }
		int cost_key_id { get; set; }
		UnityEngine.Coroutine CreateStart(System.Action<ServerApiResult, TimeSpan> dst);
	}
}
