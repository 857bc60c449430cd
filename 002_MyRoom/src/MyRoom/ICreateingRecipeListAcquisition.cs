/*
 * Exposes a max value and creating-recipe bar data. UpdateStart returns a Coroutine and takes an
 * Action callback.
 */
using UnityEngine;

namespace MyRoom
{
	public interface ICreateingRecipeListAcquisition
	{
		int max { get; }
		FurnitureCreatingBar.BarMetaData[] creating_recipes { get; }
		Coroutine UpdateStart(System.Action dst);
	}
}
