/*
 * Switches to the room type set in room_id through a server request. The connect counter rises
 * before the call and falls when the result arrives, just before the caller's callback runs.
 */
using UnityEngine;
///<summary>
/// ルーム内の拡張（部屋移動）
///</summary>

namespace MyRoom
{
	public class RoomChangeManager : IRoomChangeManager {
		private int m_room_id;
		public RoomChangeManager ()
		{
		}
		public int room_id{
			get{return m_room_id;}
			set{m_room_id = value;}
		} 
		public Coroutine ChangeStart(System.Action<ServerApiResult> dst){
			ConnectCounter.GetInstance ().PlusCount ();
			return CommonApi.ChangeMyRoomType ((result) => {
				ConnectCounter.GetInstance ().MinusCount ();
				dst (result);
			}, m_room_id);
		}
	}
}
