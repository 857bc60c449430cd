/*
 * Holds a settable character_id. EnterRoom's callback takes a ServerApiResult.
 */
using System;
using UnityEngine;

namespace MyRoomEnter
{
	public interface IRoomEnterManager
	{
		int character_id { get; set; }
		Coroutine EnterRoom(Action<ServerApiResult> dst);
	}
}
