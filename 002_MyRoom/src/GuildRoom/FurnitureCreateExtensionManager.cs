/*
 * Opens an additional furniture crafting slot for the production situation currently selected.
 * GetNeedGP reads that frame's guild point cost from the house slot table, and FrameExtension
 * sends the slot open request for the same frame index.
 */
using System;
using UnityEngine;

namespace GuildRoom
{
	// 家具制作フレーム拡張管理クラス.
	public class FurnitureCreateExtensionManager: IFrameExtensionManager
	{
		private ISelectProductionSituationManager m_select_situation_manager;


		// コンストラクタ.
		public FurnitureCreateExtensionManager(ISelectProductionSituationManager select_situation_manager)
		{
			m_select_situation_manager = select_situation_manager;
		}


		// 必要GPを取得.
		public int GetNeedGP()
		{
			var data = GlobalResources.GLOBAL_RESOURCES.guildRoomHouseSlotData.Find(m_select_situation_manager.situation.frame_index);
			// A slot with no table entry costs 0 GP.
			return data != null ? data.guild_point : 0;
		}


		// 空間拡張.
		public Coroutine FrameExtension(System.Action<ServerApiResult> dst)
		{
			ConnectCounter.GetInstance().PlusCount();
			return CommonApi.GuildRoomHouseSlotOpen((ServerApiResult result) =>
			{
				ConnectCounter.GetInstance().MinusCount();

				dst.Invoke(result);
			}, m_select_situation_manager.situation.frame_index);
		}
	}
}
