/*
 * Exposes purchase room bar data. UpdateStart returns a Coroutine and takes an Action callback.
 */
using UnityEngine;
using System;

namespace MyRoom
{
	public interface IPurchaseRoomListAcquisition
	{
		PurchaseRoomBar.BarMetaData[] rooms { get; }
		Coroutine UpdateStart(Action dst);
	}
}
