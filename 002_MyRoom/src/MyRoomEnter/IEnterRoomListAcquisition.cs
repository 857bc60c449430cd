/*
 * Exposes room bar data typed as MyRoom.PermissionBar's BarMetaData. UpdateStart returns a
 * Coroutine.
 */
using System;
using UnityEngine;
using static MyRoom.PermissionBar;

namespace MyRoomEnter
{
	public interface IEnterRoomListAcquisition
	{
		BarMetaData[] rooms { get; }
		Coroutine UpdateStart(Action dst);
	}
}
