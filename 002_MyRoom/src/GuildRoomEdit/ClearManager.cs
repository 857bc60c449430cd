/*
 * Empties the room being edited: every placed ceiling, wall and floor item goes back to the
 * warehouse together with its accessories. Each surface pattern is swapped for its default pattern
 * when that default is in the warehouse. Clear does the whole reset, then clears the move manager
 * and invokes the callback, while AddToWarehouse stores one item and its accessories.
 */
using GuildRoom;

namespace GuildRoomEdit
{
	public class ClearManager : IClearManager
	{
		private IFurnitureWarehouseManager m_warehouse_manager;

		private IEditManager m_edit_manager;

		private IDefaultPatternManager m_default_pattern_manager;

		private IFurnitureMoveManager m_move_manager;

		public ClearManager(IFurnitureWarehouseManager warehouse_manager, IEditManager edit_manager, IDefaultPatternManager default_pattern_manager, IFurnitureMoveManager move_manager)
		{
			m_warehouse_manager = warehouse_manager;
			m_edit_manager = edit_manager;
			m_default_pattern_manager = default_pattern_manager;
			m_move_manager = move_manager;
		}

		public void Clear(System.Action dst)
		{
			// The default patterns are looked up before anything is added back, so only items
			// already in the warehouse on entry can be chosen.
			Furniture furniture = m_warehouse_manager.Find((Furniture item) => item.id == m_default_pattern_manager.ceiling);
			Furniture furniture2 = m_warehouse_manager.Find((Furniture item) => item.id == m_default_pattern_manager.wall);
			Furniture furniture3 = m_warehouse_manager.Find((Furniture item) => item.id == m_default_pattern_manager.floor);
			CeilingWallPlaceInfo[] ceiling_furnitures = m_edit_manager.ceiling_furnitures;
			for (int i = 0; i < ceiling_furnitures.Length; i++)
			{
				CeilingWallPlaceInfo ceilingWallPlaceInfo = ceiling_furnitures[i];
				// Ceiling and wall items are removed by placement number, but floor items are
				// removed by uid.
				m_edit_manager.RemovalCeilingFurniture(ceilingWallPlaceInfo.placement_no);
				AddToWarehouse(ceilingWallPlaceInfo.furniture);
			}
			CeilingWallPlaceInfo[] wall_furnitures = m_edit_manager.wall_furnitures;
			for (int i = 0; i < wall_furnitures.Length; i++)
			{
				CeilingWallPlaceInfo ceilingWallPlaceInfo2 = wall_furnitures[i];
				m_edit_manager.RemovalWallFurniture(ceilingWallPlaceInfo2.placement_no);
				AddToWarehouse(ceilingWallPlaceInfo2.furniture);
			}
			FloorPlaceInfo[] floor_furnitures = m_edit_manager.floor_furnitures;
			for (int j = 0; j < floor_furnitures.Length; j++)
			{
				FloorPlaceInfo floorPlaceInfo = floor_furnitures[j];
				m_edit_manager.RemovalFloorFurniture(floorPlaceInfo.furniture.uid);
				AddToWarehouse(floorPlaceInfo.furniture);
			}
			// When a default is not found, the current pattern stays. Otherwise the old pattern
			// goes into the warehouse and the default comes out of it, so one of the two is in use
			// and the other is stored.
			if (furniture != null)
			{
				m_warehouse_manager.Add(m_edit_manager.ceiling_pattern);
				m_warehouse_manager.Remove(furniture);
				m_edit_manager.ceiling_pattern = furniture;
			}
			if (furniture2 != null)
			{
				m_warehouse_manager.Add(m_edit_manager.wall_pattern);
				m_warehouse_manager.Remove(furniture2);
				m_edit_manager.wall_pattern = furniture2;
			}
			if (furniture3 != null)
			{
				m_warehouse_manager.Add(m_edit_manager.floor_pattern);
				m_warehouse_manager.Remove(furniture3);
				m_edit_manager.floor_pattern = furniture3;
			}
			m_move_manager.Clear();
			dst.Invoke();
		}

		private void AddToWarehouse(Furniture furniture)
		{
			m_warehouse_manager.Add(furniture);
			foreach (Accessory accessory in furniture.accessorys)
			{
				m_warehouse_manager.Add(accessory.furniture);
			}
			// Clearing the list after the accessories are stored leaves the parent with none, so
			// the accessories are not stored again through it later.
			furniture.accessorys.Clear();
		}
	}
}
