/*
 * Fetches the player's money by coroutine and passes it as an int.
 */
using System;
using UnityEngine;

namespace GuildRoomField
{
	public interface IMyDataManager
	{
		Coroutine GetMoney( Action<int> dst );
	}
}
