/*
 * Opens the room set in room_id through a server request. The connect counter is raised before the
 * call and lowered when the result arrives, before the caller's callback.
 */
using UnityEngine;
///<summary>
/// ルームの購入
///</summary>

namespace MyRoom
{
	public class RoomBuyManager : IRoomBuyManager {
		public int m_room_id;
		public RoomBuyManager ()
		{
		}
		public int room_id{
			get{return m_room_id;}
			set{m_room_id = value;}
		} 
		public Coroutine BuyStart(System.Action<ServerApiResult> dst){
			ConnectCounter.GetInstance ().PlusCount ();
			return CommonApi.OpenMyRoom ( (result) => {
				ConnectCounter.GetInstance ().MinusCount ();
				dst(result); }
				, m_room_id );
		}
	}
}
