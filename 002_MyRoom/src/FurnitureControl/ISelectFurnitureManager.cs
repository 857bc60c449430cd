/*
 * Declares no members, so any class can implement it without extra code.
 */
using GuildRoom;
using GuildRoomEdit;

namespace FurnitureControl
{
	public interface ISelectFurnitureManager
	{
	}
}
