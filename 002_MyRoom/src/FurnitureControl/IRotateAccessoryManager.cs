/*
 * Has a set-only edit manager, accessory and integer angle, plus a parameterless RotateAccessory
 * call.
 */
using GuildRoom;
using GuildRoomEdit;

namespace FurnitureControl
{
	public interface IRotateAccessoryManager
	{
		IEditManager edit_manager { set; }
		Accessory accessory { set; }
		int angle { set; }
		void RotateAccessory();
	}
}
