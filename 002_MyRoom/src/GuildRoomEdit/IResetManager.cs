/*
 * Declares Reset, which takes a callback and returns no coroutine.
 */
using GuildRoom;

namespace GuildRoomEdit
{
	public interface IResetManager
	{
		void Reset( System.Action dst );
	}
}
