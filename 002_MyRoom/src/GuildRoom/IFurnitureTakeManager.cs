/*
 * Holds the selected production frame and a Take coroutine with a plain callback.
 */
namespace GuildRoom
{
	public interface IFurnitureTakeManager
	{
		ISelectProductionSituationManager select_frame_manager { get; set; }
		UnityEngine.Coroutine Take(System.Action dst);
	}
}
