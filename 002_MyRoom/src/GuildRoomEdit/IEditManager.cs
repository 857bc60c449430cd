/*
 * Places, looks up and removes furniture in the room editor across three surfaces. Ceiling and
 * wall pieces are keyed by placement number, while floor pieces and accessories are keyed by uid.
 * Each surface has its own pattern Furniture, placement list and Clear call. Placement calls that
 * take a callback sit beside a Start variant without one, and floor placement can also take a
 * ready GameObject. The converter is set from outside and cannot be read back.
 */
using System;
using UnityEngine;
using GuildRoom;

namespace GuildRoomEdit
{
	public interface IEditManager
	{
		Grid3DConverter converter { set; }
		Furniture ceiling_pattern { get; set; }
		Furniture wall_pattern { get; set; }
		Furniture floor_pattern { get; set; }
		CeilingWallPlaceInfo[] ceiling_furnitures { get; }
		CeilingWallPlaceInfo[] wall_furnitures { get; }
		FloorPlaceInfo[] floor_furnitures { get; }
		Furniture GetCeilingFurniture(int placement_no);
		Furniture GetWallFurniture(int placement_no);
		FloorPlaceInfo GetFloorFurniture(long uid);
		FurnitureObject GetFurnitureObject(long uid);
		void PlacementCeilingFurniture(Action dst, int placement_no, Furniture furniture);
		void PlacementStartCeilingAndAccessoryFurniture(int placement_no, Furniture furniture);
		void PlacementWallFurniture(Action dst, int placement_no, Furniture furniture);
		void PlacementStartWallAndAccessoryFurniture(int placement_no, Furniture furniture);
		void PlacementFloorFurniture(Action dst, FloorPlaceInfo info);
		void PlacementFloorFurniture(FloorPlaceInfo info, GameObject furniture_object);
		void PlacementStartFloorAndAccessoryFurniture(FloorPlaceInfo info);
		void PlacementAccessory(Action dst, Transform location, Accessory accessory);
		void RemovalCeilingFurniture(int placement_no);
		void RemovalWallFurniture(int placement_no);
		void RemovalFloorFurniture(long uid);
		void RemovalAccessoryFurniture(long uid);
		void RemovalFurniture(GameObject furniture_object);
		void RemovalFurniture(long uid);
		void ClearCeilingFurniture();
		void ClearWallFurniture();
		void ClearFloorFurniture();
		/// <summary>
		/// Takes the floor maximum as an argument rather than holding it itself.
		/// </summary>
		int GetRestFloorFurniturePlacementCount(int floor_furniture_max);
	}
}
