/*
 * Extends accessory selection with a furniture, a set-only pedestal, and a PlacementAccessory call
 * that takes an Action.
 */
using GuildRoom;
using GuildRoomEdit;

namespace FurnitureControl
{
	public interface IPlacementAccessoryManager : ISelectAccessoryManager
	{
		Furniture furniture { get; set; }
		Furniture pedestal { set; }
		void PlacementAccessory( System.Action dst );
	}
}
