/*
 * Exposes an is_opened flag. UpdateStart returns a Coroutine and takes an Action callback.
 */
using System;
using UnityEngine;

namespace MyRoomEnter
{
	public interface IRoomOpenStatusAcquisition
	{
		bool is_opened { get; }
		Coroutine UpdateStart(Action dst);
	}
}
