/*
 * Re-sends a saved room reservation through CommonApi.PvpReserveStart and ignores the server's
 * result.
 */
using UnityEngine;

namespace PvStadium
{
	/// <summary>
	/// PvStadium の予約情報の保存.
	/// </summary>
	public static class PvDataSaveController
	{
		/// <summary>この端末に保存した予約中の部屋.</summary>
		const string RESERVE_ROOM_KEY = "PvStadiumReserveRoomUid";

		/// <summary>
		/// 保存した予約をログイン後にもう一度送る. 予約が無ければ何もしない.
		/// </summary>
		public static void AgainReserve()
		{
			long roomUid;
			// A missing key gives an empty string, which fails to parse, so no request is sent.
			if (long.TryParse(PlayerPrefs.GetString(RESERVE_ROOM_KEY, string.Empty), out roomUid))
			{
				CommonApi.PvpReserveStart((ServerApiResult result) => { }, roomUid);
			}
		}
	}
}
