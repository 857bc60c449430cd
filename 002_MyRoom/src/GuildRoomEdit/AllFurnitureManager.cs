/*
 * Builds the flat list of furniture items shown in the room editor's bar, and marks each one as
 * either arranged in the room or stored in the warehouse. UpdateFurniture reads the current
 * patterns and placed items from the edit manager and the stored items from the warehouse manager.
 * It replaces the list wholesale and then calls the callback, and furnitures exposes the result.
 * Call UpdateFurniture before reading furnitures, because the list is empty until then.
 */
using GuildRoom;
using System.Collections.Generic;
using UnityEngine;

namespace GuildRoomEdit
{
	public class AllFurnitureManager : IAllFurnitureManager
	{
		private IEditManager m_edit_manager;

		private IFurnitureWarehouseManager m_warehouse_manager;

		private List<FurnitureBar.BarMetaData> m_furnitures = new List<FurnitureBar.BarMetaData>();

		/// <summary>
		/// Returns a new array copy on each read, so changing the returned array does not change
		/// the internal list, and every read allocates again.
		/// </summary>
		public FurnitureBar.BarMetaData[] furnitures => m_furnitures.ToArray();

		public AllFurnitureManager(IEditManager edit_manager, IFurnitureWarehouseManager warehouse_manager)
		{
			m_edit_manager = edit_manager;
			m_warehouse_manager = warehouse_manager;
		}

		/// <summary>
		/// Runs synchronously: the callback fires before the method returns, and the returned
		/// Coroutine is always null. The result is ordered as the ceiling, wall and floor patterns,
		/// then ceiling items, then wall items and floor items each followed directly by their
		/// accessories, then warehouse items.
		/// </summary>
		public Coroutine UpdateFurniture(System.Action dst)
		{
			// The three pattern entries are added with no id check, so the list always starts with
			// exactly these three entries even when a pattern's id is 0.
			m_furnitures = new List<FurnitureBar.BarMetaData>(new FurnitureBar.BarMetaData[3]
			{
				new FurnitureBar.BarMetaData
				{
					furniture = m_edit_manager.ceiling_pattern,
					is_arranged = true
				},
				new FurnitureBar.BarMetaData
				{
					furniture = m_edit_manager.wall_pattern,
					is_arranged = true
				},
				new FurnitureBar.BarMetaData
				{
					furniture = m_edit_manager.floor_pattern,
					is_arranged = true
				}
			});
			CeilingWallPlaceInfo[] ceiling_furnitures = m_edit_manager.ceiling_furnitures;
			for (int i = 0; i < ceiling_furnitures.Length; i++)
			{
				CeilingWallPlaceInfo ceilingInfo = ceiling_furnitures[i];
				// An id of 0 or below is skipped. For example, two ceiling slots with ids 0 and 5
				// add one entry.
				if (ceilingInfo.furniture.id > 0)
				{
					FurnitureBar.BarMetaData barMetaData = new FurnitureBar.BarMetaData();
					barMetaData.furniture = ceilingInfo.furniture;
					barMetaData.is_arranged = true;
					m_furnitures.Add(barMetaData);
				}
			}
			CeilingWallPlaceInfo[] wall_furnitures = m_edit_manager.wall_furnitures;
			for (int i = 0; i < wall_furnitures.Length; i++)
			{
				CeilingWallPlaceInfo wallInfo = wall_furnitures[i];
				if (wallInfo.furniture.id > 0)
				{
					FurnitureBar.BarMetaData barMetaData = new FurnitureBar.BarMetaData();
					barMetaData.furniture = wallInfo.furniture;
					barMetaData.is_arranged = true;
					m_furnitures.Add(barMetaData);
					// Accessories are only visited when their parent passed the id check, so a
					// wall item with two valid accessories adds three entries in a row.
					foreach (Accessory accessory in wallInfo.furniture.accessorys)
					{
						if (accessory.furniture.id > 0)
						{
							barMetaData = new FurnitureBar.BarMetaData();
							barMetaData.furniture = accessory.furniture;
							barMetaData.is_arranged = true;
							m_furnitures.Add(barMetaData);
						}
					}
				}
			}
			FloorPlaceInfo[] floor_furnitures = m_edit_manager.floor_furnitures;
			for (int j = 0; j < floor_furnitures.Length; j++)
			{
				FloorPlaceInfo floorInfo = floor_furnitures[j];
				if (floorInfo.furniture.id > 0)
				{
					FurnitureBar.BarMetaData barMetaData = new FurnitureBar.BarMetaData();
					barMetaData.furniture = floorInfo.furniture;
					barMetaData.is_arranged = true;
					m_furnitures.Add(barMetaData);
					foreach (Accessory accessory in floorInfo.furniture.accessorys)
					{
						if (accessory.furniture.id > 0)
						{
							barMetaData = new FurnitureBar.BarMetaData();
							barMetaData.furniture = accessory.furniture;
							barMetaData.is_arranged = true;
							m_furnitures.Add(barMetaData);
						}
					}
				}
			}
			Furniture[] warehouse_furnitures = m_warehouse_manager.furnitures;
			for (int k = 0; k < warehouse_furnitures.Length; k++)
			{
				Furniture furniture = warehouse_furnitures[k];
				if (furniture.id > 0)
				{
					FurnitureBar.BarMetaData barMetaData = new FurnitureBar.BarMetaData();
					barMetaData.furniture = furniture;
					// Warehouse entries are the only ones marked as not arranged.
					barMetaData.is_arranged = false;
					m_furnitures.Add(barMetaData);
				}
			}
			dst.Invoke();
			return null;
		}
	}
}
