// GuildRoomEdit.PlacementFurnitureManager
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace GuildRoomEdit
{
	/// <summary>
	/// Turns the server's guild room house layout into placement data. A connection is counted
	/// before the request and uncounted when the reply arrives. Each layout entry is looked up in
	/// item data and then in furniture data, and entries missing from either table are skipped.
	/// Entries of a pattern type replace the default patterns. Entries with a parent become
	/// accessories, and the rest are sorted by placement category. Accessories are joined to their
	/// parents only after every entry has been read.
	/// </summary>
	public class PlacementFurnitureManager : IPlacementFurnitureManager
	{
		private IDefaultPatternManager m_default_pattern_manager;

		public PlacementFurnitureManager(IDefaultPatternManager default_pattern_manager)
		{
			m_default_pattern_manager = default_pattern_manager;
		}

		public Coroutine GetPlacementFurniture(Action<PlacementData> dst)
		{
			ConnectCounter.GetInstance().PlusCount();
			return CommonApi.GuildRoomHouseLayoutGet(delegate(GuildRoomHouseLayoutGetResponsePacket response)
			{
				ConnectCounter.GetInstance().MinusCount();
				// Each pattern starts as the default pattern's id with uid 0. A matching type
				// category entry replaces it, and if several entries match, the last one wins.
				GuildRoom.Furniture ceiling_furniture = new GuildRoom.Furniture();
				ceiling_furniture.id = m_default_pattern_manager.ceiling;
				ceiling_furniture.uid = 0L;
				GuildRoom.Furniture wall_furniture = new GuildRoom.Furniture();
				wall_furniture.id = m_default_pattern_manager.wall;
				wall_furniture.uid = 0L;
				GuildRoom.Furniture floor_furniture = new GuildRoom.Furniture();
				floor_furniture.id = m_default_pattern_manager.floor;
				floor_furniture.uid = 0L;
				List<GuildRoom.Furniture> list = new List<GuildRoom.Furniture>();
				List<GuildRoom.Accessory> accessories = new List<GuildRoom.Accessory>();
				List<CeilingWallPlaceInfo> ceiling_places = new List<CeilingWallPlaceInfo>();
				List<CeilingWallPlaceInfo> wall_places = new List<CeilingWallPlaceInfo>();
				List<FloorPlaceInfo> floor_places = new List<FloorPlaceInfo>();
				GuildRoomLayoutInfo[] info = response.info;
				for (int i = 0; i < info.Length; i++)
				{
					GuildRoomLayoutInfo response_ = info[i];
					ItemElement itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(response_.item_no);
					if (itemElement == null)
					{
						continue;
					}
					FurnitureElement furnitureElement = GlobalResources.GLOBAL_RESOURCES.furnitureData.Find(itemElement.generalValue1);
					if (furnitureElement == null)
					{
						continue;
					}
					GuildRoom.Furniture furniture = new GuildRoom.Furniture();
					furniture.id = response_.item_no;
					furniture.uid = response_.item_unique_id;
					// Every known piece, patterns included, goes into list so that accessories can
					// find their parent by uid. The same furniture object also goes into a place
					// list, so accessories added through list show up on the placed piece.
					list.Add(furniture);
					if (furnitureElement.type_category == 1)
					{
						ceiling_furniture.id = response_.item_no;
						ceiling_furniture.uid = response_.item_unique_id;
					}
					else if (furnitureElement.type_category == 4)
					{
						wall_furniture.id = response_.item_no;
						wall_furniture.uid = response_.item_unique_id;
					}
					else if (furnitureElement.type_category == 32)
					{
						floor_furniture.id = response_.item_no;
						floor_furniture.uid = response_.item_unique_id;
					}
					else if (response_.parent_item_id > 0)
					{
						GuildRoom.Accessory accessory = new GuildRoom.Accessory();
						accessory.furniture = furniture;
						accessory.placement_no = response_.attach_point;
						accessory.parent_uid = response_.parent_item_id;
						accessory.angle = response_.direction;
						accessories.Add(accessory);
					}
					else if (furnitureElement.placement_category == 1)
					{
						CeilingWallPlaceInfo item = new CeilingWallPlaceInfo
						{
							furniture = furniture,
							placement_no = response_.client_position_1
						};
						ceiling_places.Add(item);
					}
					else if (furnitureElement.placement_category == 2)
					{
						CeilingWallPlaceInfo item2 = new CeilingWallPlaceInfo
						{
							furniture = furniture,
							placement_no = response_.client_position_1
						};
						wall_places.Add(item2);
					}
					else if (furnitureElement.placement_category == 4)
					{
						// Floor pieces use client_position_1 as x and client_position_2 as z.
						// Ceiling and wall pieces use only client_position_1, as their slot.
						FloorPlaceInfo item3 = new FloorPlaceInfo
						{
							furniture = furniture,
							angle = response_.direction,
							placement_x = response_.client_position_1,
							placement_z = response_.client_position_2
						};
						floor_places.Add(item3);
					}
				}
				// Matching happens after the loop, so an accessory may come before its parent in
				// the response. An accessory whose parent uid is not in list is dropped, for
				// example when its parent entry was skipped.
				foreach (GuildRoom.Accessory accessory_ in accessories)
				{
					GuildRoom.Accessory accessory = accessory_;
					int parent_index = list.FindIndex((GuildRoom.Furniture furniture) => furniture.uid == accessory.parent_uid);
					if (parent_index >= 0)
					{
						list[parent_index].accessorys.Add(accessory_);
					}
				}
				PlacementData obj = new PlacementData
				{
					ceiling_pattern = ceiling_furniture,
					wall_pattern = wall_furniture,
					floor_pattern = floor_furniture,
					ceilings = ceiling_places.ToArray(),
					walls = wall_places.ToArray(),
					floors = floor_places.ToArray()
				};
				// The three arrays are empty when the response holds no placed pieces, and each
				// pattern is then the default.
				dst(obj);
			});
		}
	}
}
