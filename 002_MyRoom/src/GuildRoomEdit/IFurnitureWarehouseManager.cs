/*
 * Keeps the warehouse furniture list, with add, remove, refresh by coroutine and two searches.
 * Find tests Furniture, while FindAll tests FurnitureElement yet returns Furniture.
 */
using System;
using UnityEngine;

namespace GuildRoomEdit
{
	public interface IFurnitureWarehouseManager
	{
		GuildRoom.Furniture[] furnitures { get; }
		void Add(GuildRoom.Furniture furniture);
		void Remove(GuildRoom.Furniture furniture);
		Coroutine UpdateFurnitures(Action<GuildRoom.Furniture[]> dst);
		GuildRoom.Furniture Find(Predicate<GuildRoom.Furniture> dst);
		GuildRoom.Furniture[] FindAll(Predicate<FurnitureElement> dst);
	}
}
