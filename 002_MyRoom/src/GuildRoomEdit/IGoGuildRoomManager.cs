/*
 * Declares GoGuildRoom, a call with no arguments or result.
 */
namespace GuildRoomEdit
{
	public interface IGoGuildRoomManager
	{
		void GoGuildRoom();
	}
}
