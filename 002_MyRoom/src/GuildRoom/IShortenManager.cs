/*
 * Gathers the shortening item, the bag and garage item uids and amounts, and the amount to use.
 * Shorten then works on the selected frame by coroutine and reports a ServerApiResult.
 * shortage_amount has only a getter.
 */
using UnityEngine;

namespace GuildRoom
{
	public interface IShortenManager
	{
		int select_shortening_item { get; set; }
		long use_item_uid_bag { get; set; }
		long use_item_uid_garage { get; set; }
		int amount_bag { get; set; }
		int amount_garage { get; set; }
		int shortage_amount { get; }
		int use_amount { get; set; }
		ISelectProductionSituationManager select_frame_manager { set; }
		Coroutine Shorten(System.Action<ServerApiResult> dst);
	}
}
