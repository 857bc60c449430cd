/*
 * Converts the server's opened facility frames into FacilityPeltaTrofo entries for the callback.
 * When enable_open_count is positive, it appends one closed entry describing the next frame that
 * can be opened.
 */
using System;
using UnityEngine;

namespace GuildRoom
{
	// 施設フレーム管理クラス.
	public class FacilityFrameManager: IFacilityFrameManager
	{
		// 開放施設情報取得.
		public Coroutine GetFacilityFrameInfo(System.Action<FacilityPeltaTrofo[]> dst)
		{
			FacilityPeltaTrofo[] result = null;
			ConnectCounter.GetInstance().PlusCount();
			return CommonApi.GuildRoomPeltaTrofoGet((GuildRoomPeltaTrofoResponsePacket response) =>
			{
				ConnectCounter.GetInstance().MinusCount();

				// 開放施設数分.
				result = new FacilityPeltaTrofo[response.info.Length + (response.enable_open_count > 0? 1: 0)];
				for (var i = 0; i < response.info.Length; ++i)
				{
					result[i] = new FacilityPeltaTrofo
					{
						facility = new Facility
						{
							id = response.info[i].facility_type,
							exp = response.info[i].exp,
						},
						frame_index = response.info[i].index,
						rest_time = new TimeSpan(0, 0, response.info[i].left_time),
						is_open = true,
					};
				}

				// 「次施設」情報を作る.
				if (response.enable_open_count > 0)
				{
					result[result.Length - 1] = new FacilityPeltaTrofo
					{
						facility = new Facility(),
						frame_index = response.enable_open_section_id[0],
						rest_time = new TimeSpan(0, 0, 0),
						is_open = false,
					};
				}

				dst.Invoke(result);
			});
		}
	}
}
