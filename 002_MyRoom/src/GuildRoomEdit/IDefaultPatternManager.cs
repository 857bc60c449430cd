/*
 * Gives the default ceiling, wall and floor pattern numbers as read-only ints.
 */
namespace GuildRoomEdit
{
	public interface IDefaultPatternManager
	{
		int ceiling { get; }
		int wall { get; }
		int floor { get; }
	}
}
