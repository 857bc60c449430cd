/*
 * Declares SetSeedInfo, which receives a seed id as an int.
 */
namespace GuildRoomField
{
	public interface ISelectSeedSet
	{
		void SetSeedInfo(int seed_id);
	}
}
