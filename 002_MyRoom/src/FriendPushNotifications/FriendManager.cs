/*
 * Fetches the friend list from the server and keeps metadata for the friends who are logged in,
 * then calls the caller's callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FriendPushNotifications
{
	public class FriendManager : IFriendManager
	{
		private List<FriendBar.BarMetaData> m_friend_infos
			= new List<FriendBar.BarMetaData>();

		public FriendBar.BarMetaData[] friend_infos
		{
			get
			{
				// Returns a new array each time, so callers can't change the stored list.
				return m_friend_infos.ToArray();
			}
		}

		public Coroutine Update(Action dst)
		{
			// The count is decreased again when the listing callback runs.
			ConnectCounter.GetInstance().PlusCount();
			return CommonApi.ListingFriend((infos) =>
			{
				ConnectCounter.GetInstance().MinusCount();
				// Each refresh replaces the earlier results, and the index of every entry is left
				// at 0.
				m_friend_infos.Clear();
				foreach (var info in infos)
				{
					if (info.inLogined)
					{
						var meta_data = new FriendBar.BarMetaData();
						meta_data.name = info.inCharaName;
						meta_data.level = info.inLevel;
						meta_data.id = info.inCharaNo;
						m_friend_infos.Add(meta_data);
					}
				}
				dst();
			}, true);
		}
	}
}
