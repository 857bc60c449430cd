/*
 * Records the player's current level, then asks the server for reincarnation history; the flag
 * becomes true when at least one record is returned, and then the callback runs.
 */
using System;
using System.Linq;
using MyRoom;
using UnityEngine;

namespace MyRoomEnter
{
	public class LevelConditionAcquisition : ILevelAcquisition, ILevelConditionAcquisition
	{
		private int m_level;
		public int level
		{
			get
			{
				return m_level;
			}
		}

		private bool m_is_rein_carnation_ok;
		public bool is_rein_carnation_ok
		{
			get
			{
				return m_is_rein_carnation_ok;
			}
		}

		public Coroutine UpdateStart(Action dst)
		{
			// The level is read synchronously, so it is set before the request finishes.
			m_level = PlayerController.inst.playerStatus.level;
			ConnectCounter.GetInstance().PlusCount();
			return CommonApi.ReincarnationHistoryStart((response)=>
			{
				ConnectCounter.GetInstance().MinusCount();
				m_is_rein_carnation_ok = response.infoS.Count() >= 1;
				dst();
			});
		}
	}
}
