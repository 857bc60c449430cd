/*
 * Has a read-write transform and accessory, which IPlacementAccessoryManager inherits.
 */
using UnityEngine;
using GuildRoom;
using GuildRoomEdit;

namespace FurnitureControl
{
	public interface ISelectAccessoryManager
	{
		Transform transform { get; set; }
		Accessory accessory { get; set; }
	}
}
