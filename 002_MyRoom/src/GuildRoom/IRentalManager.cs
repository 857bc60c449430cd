/*
 * Set id, frame_index, day and is_new_rental before calling Rental; frame_index and is_new_rental
 * cannot be read back.
 */
using UnityEngine;

namespace GuildRoom
{
	public interface IRentalManager
	{
		int id { get; set; }
		int frame_index { set; }
		int day { get; set; }
		bool is_new_rental { set; }
		Coroutine Rental(System.Action<ServerApiResult> dst);
	}
}
