/*
 * Exposes furniture category bar data. UpdateStart returns a Coroutine and takes an Action
 * callback.
 */
using UnityEngine;
using System;

namespace MyRoom
{
	public interface IFurnitureCategoryListAcquisition
	{
		FurnitureCategoryBar.BarMetaData[] categories { get; }
		Coroutine UpdateStart(Action dst);
	}
}
