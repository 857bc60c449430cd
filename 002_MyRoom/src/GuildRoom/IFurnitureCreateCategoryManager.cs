/*
 * Holds the furniture-create category bar data and a coroutine that refreshes it.
 */
using UnityEngine;

namespace GuildRoom
{
	public interface IFurnitureCreateCategoryManager
	{
		CategoryBar.BarMetaData[] categories { get; }
		Coroutine UpdateCategories(System.Action dst);
	}
}
