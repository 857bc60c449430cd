/*
 * Exposes a level and an is_rein_carnation_ok flag. UpdateStart returns a Coroutine.
 */
using System;
using MyRoom;
using UnityEngine;

namespace MyRoomEnter
{
	public interface ILevelConditionAcquisition
	{
		int level { get; }
		bool is_rein_carnation_ok { get; }
		Coroutine UpdateStart(Action dst);
	}
}
