/*
 * Fetches the rooms the player may enter from the server, wraps each returned friend info in a bar
 * entry, then runs the callback.
 */
using System;
using UnityEngine;
using static MyRoom.PermissionBar;

namespace MyRoomEnter
{
	public class EnterRoomListAcquisition : IEnterRoomListAcquisition
	{
		private BarMetaData[] m_rooms = new BarMetaData[]{};
		public BarMetaData[] rooms
		{
			get
			{
				return m_rooms;
			}
		}
		public Coroutine UpdateStart(Action dst)
		{
			ConnectCounter.GetInstance().PlusCount();
			return CommonApi.GetMyRoomEnableRooms((result, friend_infos)=>
			{
				ConnectCounter.GetInstance().MinusCount();
				var count = friend_infos.Length;
				// The array is replaced as a whole, so earlier references keep the old list.
				m_rooms = new BarMetaData[count];
				for (var i = 0; i < count; ++i)
				{
					m_rooms[i] = new BarMetaData(friend_infos[i].GetFriendInfo());
				}
				dst();
			});
		}
	}
}
