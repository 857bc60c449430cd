/*
 * Fetches the player's held money through a character status request, using the shared connection
 * counter, and passes inHaveMoney to the callback.
 */
using System;
using UnityEngine;

namespace GuildRoomField
{
	// ギルドルーム関連の自分に関わるデータを取得する管理.
	public class MyDataManager : IMyDataManager
	{
		public MyDataManager()
		{
		}

		/**
		 * @brief 所持G情報を取得する.
		 */
		public Coroutine GetMoney( Action<int> dst )
		{
			ConnectCounter.GetInstance().PlusCount();
			return CommonApi.GetCharaStatusStart(
				result => {
					ConnectCounter.GetInstance().MinusCount();
					dst(result.inHaveMoney);
				}
			);
		}
	}
}
