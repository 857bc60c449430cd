/*
 * Carries one read-write FurnitureObject through its furniture_object property.
 */
using GuildRoom;
using GuildRoomEdit;

namespace FurnitureControl
{
	public interface ISelectFurnitureObjectManager
	{
		FurnitureObject furniture_object { get; set; }
	}
}
