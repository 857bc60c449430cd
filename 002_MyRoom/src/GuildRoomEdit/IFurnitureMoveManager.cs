/*
 * Moves floor furniture on a grid: MovementSrart begins the move, CanPlacement checks the spot,
 * and PlacementFurniture or PlacementCancel ends it. edit_manager can only be set.
 */
using UnityEngine;
using GuildRoom;

namespace GuildRoomEdit
{
	public interface IFurnitureMoveManager
	{
		IEditManager edit_manager { set; }
		GridWorld grid_world { get; }
		Grid3DConverter converter { get; }
		void AddFloorPlaceInfo(FloorPlaceInfo place_info);
		void MovementSrart(Furniture furniture, GameObject display_object);
		bool CanPlacement();
		void PlacementFurniture();
		void PlacementCancel();
		void Remove(long uid);
		void Clear();
		void Update();
	}
}
