/*
 * Publishes by coroutine and reports a ServerApiResult to the callback.
 */
using System;
using UnityEngine;

namespace GuildRoomEdit
{
	public interface IPublishManager
	{
		Coroutine Publish(Action<ServerApiResult> dst);
	}
}
