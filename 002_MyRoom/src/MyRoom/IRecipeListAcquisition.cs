/*
 * Takes a settable category and exposes recipe bar data. UpdateStart returns a Coroutine.
 */
using UnityEngine;

namespace MyRoom
{
	public interface IRecipeListAcquisition
	{
		int category { get; set; }
		RecipeBar.BarMetaData[] recipes { get; }
		Coroutine UpdateStart(System.Action dst);
	}
}
