/*
 * Declares room bar data and a coroutine refresh that takes a completion callback.
 */
using System;
using UnityEngine;

namespace MyRoom
{
	public interface IChangeRoomListAcquisition
	{
		RoomBar.BarMetaData[] rooms { get; }
		Coroutine UpdateStart(Action dst);
	}
}
