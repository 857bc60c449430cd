/*
 * Exposes a max value and a furniture count. UpdateStart returns a Coroutine and takes an Action
 * callback.
 */
using System;
using UnityEngine;

namespace MyRoom
{
	public interface IFurnitureWarehouseStackAcquisition
	{
		int max { get; }
		int furniture_count { get; }
		Coroutine UpdateStart(Action dst);
	}
}
