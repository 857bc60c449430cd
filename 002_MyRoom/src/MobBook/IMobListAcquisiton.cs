/*
 * Declares the full mob list and its refresh, both as a coroutine and as an enumerator, with a
 * completion callback.
 */
using System;
using System.Collections;
using UnityEngine;

namespace MobBook
{
	public interface IMobListAcquisiton
	{
		MobBar.BarMetaData[] mobs { get; }
		Coroutine UpdateStart(Action dst);
		IEnumerator UpdateTask(Action dst);
	}
}
