/*
 * Exposes friend bar metadata and an Update returning a Coroutine that takes an Action.
 */
using System;
using UnityEngine;

namespace FriendPushNotifications
{
	public interface IFriendManager
	{
		FriendBar.BarMetaData[] friend_infos { get; }
		Coroutine Update(Action dst);
	}
}
