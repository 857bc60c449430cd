/*
 * Declares a single call, GoFacility, with no arguments or result.
 */
namespace GuildRoom
{
	public interface IGoFacilityManager
	{
		void GoFacility();
	}
}
