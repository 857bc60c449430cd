/*
 * Holds a settable room_id. BuyStart's callback takes a ServerApiResult.
 */
using UnityEngine;

namespace MyRoom
{
	public interface IRoomBuyManager
	{
		int room_id { get; set; }
		Coroutine BuyStart(System.Action<ServerApiResult> dst);
	}
}
