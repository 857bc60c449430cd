/*
 * Holds a settable recipe_id. CreateStart's callback takes both a ServerApiResult and a bool.
 */
using System;
using UnityEngine;

namespace MyRoom
{
	public interface IFurnitureCreateManager
	{
		int recipe_id { get; set; }
		Coroutine CreateStart(Action<ServerApiResult, bool> dst);
	}
}
