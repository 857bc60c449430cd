/*
 * Holds the selected ProductionSituation, which the create, take, shorten and slot-lock managers
 * receive.
 */
namespace GuildRoom
{
	public interface ISelectProductionSituationManager
	{
		ProductionSituation situation { get; set; }
	}
}
