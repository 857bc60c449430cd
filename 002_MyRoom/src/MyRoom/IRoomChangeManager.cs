/*
 * Holds a settable room_id. ChangeStart's callback takes a ServerApiResult.
 */
using UnityEngine;

namespace MyRoom
{
	public interface IRoomChangeManager
	{
		int room_id { get; set; }
		Coroutine ChangeStart(System.Action<ServerApiResult> dst);
	}
}
