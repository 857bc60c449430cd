/*
 * Declares GoLayoutMap, which answers a callback with a ServerApiResult and returns no coroutine.
 */
using System;

namespace GuildRoom
{
	public interface IGoLayoutMapManager
	{
		void GoLayoutMap(Action<ServerApiResult> dst);
	}
}
