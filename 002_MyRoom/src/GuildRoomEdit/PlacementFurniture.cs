// GuildRoomEdit.PlacementFurniture
using System;
using UnityEngine;

namespace GuildRoomEdit
{
	/// <summary>
	/// Loads a guild room layout into an edit manager. The coroutine overload asks the placement
	/// manager for the layout and applies it once it arrives. The other overload sets the three
	/// patterns first and then places the ceiling, wall and floor pieces, in that order.
	/// </summary>
	public class PlacementFurniture
	{
		public Coroutine PlacementStart(Action dst, IPlacementFurnitureManager placement_manager, IEditManager edit_manager)
		{
			return placement_manager.GetPlacementFurniture(delegate(PlacementData result)
			{
				PlacementStart(result, edit_manager);
				// dst runs only after the layout has been applied, so the caller sees a filled
				// edit manager.
				dst();
			});
		}

		public void PlacementStart(PlacementData placement_data, IEditManager edit_manager)
		{
			edit_manager.ceiling_pattern = placement_data.ceiling_pattern;
			edit_manager.wall_pattern = placement_data.wall_pattern;
			edit_manager.floor_pattern = placement_data.floor_pattern;
			var ceilings = placement_data.ceilings;
			foreach (var ceilingWallPlaceInfo in ceilings)
			{
				edit_manager.PlacementStartCeilingAndAccessoryFurniture(ceilingWallPlaceInfo.placement_no, ceilingWallPlaceInfo.furniture);
			}
			var walls = placement_data.walls;
			foreach (CeilingWallPlaceInfo ceilingWallPlaceInfo2 in walls)
			{
				edit_manager.PlacementStartWallAndAccessoryFurniture(ceilingWallPlaceInfo2.placement_no, ceilingWallPlaceInfo2.furniture);
			}
			var floors = placement_data.floors;
			foreach (FloorPlaceInfo floorPlaceInfo in floors)
			{
				edit_manager.PlacementStartFloorAndAccessoryFurniture(floorPlaceInfo);
			}
		}
	}
}
