/*
 * Fetches one character's saved room layout from the server and builds a PlacementData for the
 * editor, which is passed to the callback when the request completes. Each layout entry is checked
 * against the furniture table. Pattern entries replace the default ceiling, wall or floor pattern,
 * entries with a parent become accessories, and the rest are sorted into ceiling, wall or floor
 * placements. Accessories are attached to their parents only after every entry is read.
 */
using GuildRoom;
using GuildRoomEdit;
using UnityEngine;
using System;
using System.Collections.Generic;

namespace MyRoomEdit
{
    public class PlacementFurnitureManager : IPlacementFurnitureManager
    {
        /// <summary>
        /// Supplies the ceiling, wall and floor pattern ids used when the layout has no entry for
        /// that pattern.
        /// </summary>
        IDefaultPatternManager m_default_pattern_manager = null;
        int m_character_no = 0;

        public PlacementFurnitureManager(IDefaultPatternManager default_pattern_manager, int character_no)
        {
            m_default_pattern_manager = default_pattern_manager;
            m_character_no = character_no;
        }

        public Coroutine GetPlacementFurniture(Action<PlacementData> dst)
        {
            // Raised before the request and lowered in its callback, so the count covers the
            // pending fetch.
            ConnectCounter.GetInstance().PlusCount();

			return CommonApi.GetMyRoomLayoutInfos((result, layout_infos) => 
			{
			    ConnectCounter.GetInstance().MinusCount();

				// Defaults keep uid 0 unless a layout entry of the matching pattern type overrides
				// them.
				var ceiling = new Furniture();
				ceiling.id = m_default_pattern_manager.ceiling;
				ceiling.uid = 0L;

				var wall = new Furniture();
				wall.id = m_default_pattern_manager.wall;
				wall.uid = 0L;
				
				var floor_pattern = new Furniture();
				floor_pattern.id = m_default_pattern_manager.floor;
				floor_pattern.uid = 0L;
				
				var furnitures = new List<Furniture>();
				var accessories = new List<Accessory>();
				var ceilings = new List<CeilingWallPlaceInfo>();
				var walls = new List<CeilingWallPlaceInfo>();
				var floors = new List<FloorPlaceInfo>();

				foreach (var layout_info in layout_infos)
				{
					// Entries whose item number is not in the furniture table are dropped
					// entirely.
					var furniture_element = GlobalResources.GLOBAL_RESOURCES.furnitureData.Find(layout_info.ItemNo);
					if (furniture_element == null) 
					{
						continue;
					}

					var furniture = new Furniture();
					furniture.id = layout_info.ItemNo;
					furniture.uid = layout_info.ItemUniqueId;
					// Every known entry goes into this list, patterns and accessories included, so
					// the parent lookup below can match any of them.
					furnitures.Add(furniture);

					// A later pattern entry of the same type overwrites an earlier one, and
					// pattern entries are never placed as furniture.
					switch (furniture_element.type_category)
					{
					case 4:
					{
						wall.id = layout_info.ItemNo;
						wall.uid = layout_info.ItemUniqueId;
					}
					continue;
					case 1:
					{
						ceiling.id = layout_info.ItemNo;
						ceiling.uid = layout_info.ItemUniqueId;
					}
					continue;
					case 32:
					{
						floor_pattern.id = layout_info.ItemNo;
						floor_pattern.uid = layout_info.ItemUniqueId;
					}
					continue;
					}

					if (layout_info.ParentItemUniqueId > 0)
					{
						var accessory = new Accessory();
						accessory.furniture = furniture;
						accessory.placement_no = layout_info.PlacementNo;
						accessory.parent_uid = layout_info.ParentItemUniqueId;
						accessory.angle = layout_info.Direction;
						accessories.Add(accessory);
						continue;
					}

					// Entries with any other placement category stay only in the furnitures list.
					switch (furniture_element.placement_category)
					{
					case 1:
					{
						var placement_info = new CeilingWallPlaceInfo();
						placement_info.furniture = furniture;
						placement_info.placement_no = layout_info.ClientPosX;
						ceilings.Add(placement_info);
					}
					break;
					case 2:
					{
						var placement_info = new CeilingWallPlaceInfo();
						placement_info.furniture = furniture;
						placement_info.placement_no = layout_info.ClientPosX;
						walls.Add(placement_info);
					}
					break;
					case 4:
					{
						var floor_place_info = new FloorPlaceInfo();
						floor_place_info.furniture = furniture;
						floor_place_info.angle = layout_info.Direction;
						floor_place_info.placement_x = layout_info.ClientPosX;
						floor_place_info.placement_z = layout_info.ClientPosY;
						floors.Add(floor_place_info);
					}
					break;
					}
				}

				// An accessory whose parent uid matches no entry is not attached anywhere.
				// Example: entries uid 10 (floor) and uid 11 (parent 10) put the accessory in
				// furniture 10's accessorys.
				for (var i = 0; i < accessories.Count; i++)
				{
					var accessory = accessories[i];
					var index = furnitures.FindIndex((furniture) => {return furniture.uid == accessory.parent_uid;});
					if (index >= 0)
					{
						furnitures[index].accessorys.Add(accessory);
					}
				}

				var data = new PlacementData();
				data.ceiling_pattern = ceiling;
				data.wall_pattern = wall;
				data.floor_pattern = floor_pattern;
				data.walls = walls.ToArray();
				data.ceilings = ceilings.ToArray();
				data.floors = floors.ToArray();

				dst(data);
			}, m_character_no);
        }
    }
}
