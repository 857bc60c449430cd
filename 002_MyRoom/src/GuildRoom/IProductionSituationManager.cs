/*
 * Holds the production situations, looks one up by frame index, and refreshes them by coroutine.
 */
using UnityEngine;

namespace GuildRoom
{
	public interface IProductionSituationManager
	{
		ProductionSituation[] situations { get; }
		ProductionSituation GetSituation(int frame_index);
		Coroutine UpdateProductionSituation(System.Action dst);
	}
}
