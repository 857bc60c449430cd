/*
 * Takes a settable category_id and exposes product bar data through prducts. UpdateStart returns a
 * Coroutine.
 */
using System;
using UnityEngine;

namespace MyRoom
{
	public interface IFurnitureProductListAcquisition
	{
		int category_id { get; set; }
		FurnitureBuyBar.BarMetaData[] prducts { get; }
		Coroutine UpdateStart(Action dst);
	}
}
