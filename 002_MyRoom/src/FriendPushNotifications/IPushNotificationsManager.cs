/*
 * Holds settable target ids and a message; Transmission returns a Coroutine and takes a
 * ServerApiResult callback.
 */
using System;
using UnityEngine;

namespace FriendPushNotifications
{
	public interface IPushNotificationsManager
	{
		int[] target_ids { get; set; }
		string message { get; set; }
		Coroutine Transmission(Action<ServerApiResult> dst);
	}
}
