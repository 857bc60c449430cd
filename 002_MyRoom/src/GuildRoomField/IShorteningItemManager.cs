/*
 * Holds one shortening item bar's data and a coroutine that refreshes it.
 */
using System;
using UnityEngine;

namespace GuildRoomField
{
	public interface IShorteningItemManager
	{
		ShorteningBar.BarMetaData item { get; }
		Coroutine Update(Action dst);
	}
}
