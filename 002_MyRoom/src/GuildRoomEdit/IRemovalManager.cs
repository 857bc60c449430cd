/*
 * Holds the furniture to remove and a Removal call that takes a callback.
 */
using GuildRoom;

namespace GuildRoomEdit
{
	public interface IRemovalManager
	{
		Furniture furniture { get; set; }
		void Removal( System.Action dst );
	}
}
