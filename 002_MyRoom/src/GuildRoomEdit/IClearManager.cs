/*
 * Declares Clear, which takes a callback and returns no coroutine.
 */
using GuildRoom;

namespace GuildRoomEdit
{
	public interface IClearManager
	{
		void Clear(System.Action dst);
	}
}
