/*
 * Exposes the furniture bar data and a coroutine that refreshes it.
 */
using UnityEngine;

namespace GuildRoom
{
	public interface IAllFurnitureManager
	{
		FurnitureBar.BarMetaData[] furnitures { get; }
		Coroutine UpdateFurniture(System.Action dst);
	}
}
