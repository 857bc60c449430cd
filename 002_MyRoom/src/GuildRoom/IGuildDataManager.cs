/*
 * Fetches the guild's GuildInfo by coroutine and passes it to a callback.
 */
using System;
using UnityEngine;

namespace GuildRoom
{
	public interface IGuildDataManager
	{
		Coroutine GetGuildInfo(Action<GuildInfo> dst);
	}
}
