/*
 * Opens a new room section for the facility frame currently chosen in the select-facility manager.
 * GetNeedGP looks up that frame's guild point cost in the rental section table, and FrameExtension
 * sends the open request for the same frame index.
 */
using System;
using UnityEngine;

namespace GuildRoom
{
	// 家具の空間拡張管理クラス.
	public class CompartmentExtensionManager: IFrameExtensionManager
	{
		private ISelectFacilityManager m_select_facility_manager;


		// コンストラクタ.
		public CompartmentExtensionManager(ISelectFacilityManager select_facility_manager)
		{
			m_select_facility_manager = select_facility_manager;
		}


		// 必要GPを取得.
		public int GetNeedGP()
		{
			var data = GlobalResources.GLOBAL_RESOURCES.guildRoomRentalSectionData.Find(m_select_facility_manager.frame_index);
			// A frame with no table entry costs 0.
			return data != null ? data.guild_point : 0;
		}


		// 空間拡張.
		public Coroutine FrameExtension(System.Action<ServerApiResult> dst)
		{
			ConnectCounter.GetInstance().PlusCount();
			return CommonApi.GuildRoomRentalSectionOpen((ServerApiResult result) =>
			{
				ConnectCounter.GetInstance().MinusCount();

				dst.Invoke(result);
			}, m_select_facility_manager.frame_index);
		}
	}
}
