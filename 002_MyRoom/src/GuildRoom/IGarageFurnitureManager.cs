/*
 * Exposes the garage furniture and its maximum, with a coroutine that refreshes the list.
 */
using System;
using UnityEngine;

namespace GuildRoom
{
	public interface IGarageFurnitureManager
	{
		int garage_max { get; }
		Furniture[] furnitures { get; }
		Coroutine UpdateFurniture(Action dst);
	}
}
