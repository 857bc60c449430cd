using UnityEngine;

namespace WvWMenu {
/// <summary>
/// 勢力情報取得
/// </summary>
public class ForceInfoAcquisition : IForceInfoAcquisition {

	/// <summary>
	/// 今日の所属鯖の赤勢力ポイント
	/// </summary>
	int m_daily_red_point;
	/// <summary>
	/// 今日の所属鯖の青勢力ポイント
	/// </summary>
	int m_daily_blue_point;
	/// <summary>
	/// 今日の所属鯖の緑勢力ポイント
	/// </summary>
	int m_daily_green_point;

	/// <summary>
	/// 展開中の赤勢力ポイント
	/// </summary>
	int m_total_red_point;
	/// <summary>
	/// 展開中の青勢力ポイント
	/// </summary>
	int m_total_blue_point;
	/// <summary>
	/// 展開中の緑勢力ポイント
	/// </summary>
	int m_total_green_point;

	/// <summary>
	/// 今日の所属鯖の赤勢力ポイント
	/// </summary>
	public int daily_red_point {get {return m_daily_red_point;}}
	/// <summary>
	/// 今日の所属鯖の青勢力ポイント
	/// </summary>
	public int daily_blue_point {get {return m_daily_blue_point;}}
	/// <summary>
	/// 今日の所属鯖の緑勢力ポイント
	/// </summary>
	public int daily_green_point {get {return m_daily_green_point;}}

	/// <summary>
	/// 展開中の赤勢力ポイント
	/// </summary>
	public int total_red_point {get {return m_total_red_point;}}
	/// <summary>
	/// 展開中の青勢力ポイント
	/// </summary>
	public int total_blue_point {get {return m_total_blue_point;}}
	/// <summary>
	/// 展開中の緑勢力ポイント
	/// </summary>
	public int total_green_point {get {return m_total_green_point;}}

	/// <summary>
	/// 情報取得
	/// </summary>
	/// <returns>コルーチン</returns>
	/// <param name="dst">完了時のコールバック</param>
	public Coroutine UpdateStart (System.Action dst) {
		// Counted before the request and released inside its callback.
		ConnectCounter.GetInstance ().PlusCount ();

		return CommonApi.WvWGetforceInfo (
			(WvWForceInfo[] force_infos) => {
				// Released before parsing, so the count drops even if the loop below throws.
				ConnectCounter.GetInstance ().MinusCount ();

				int num = force_infos.Length;
				WvWForceInfo force_info;
				for (int i=0; i<num; ++i) {
					force_info = force_infos[i];
					// Faction numbers 1, 2 and 3 map to red, blue and green; other numbers are
					// ignored.
					if (force_info.force_no == 1) {
						//--所属勢力ポイント
						m_daily_red_point = force_info.today_score;
						m_total_red_point = force_info.total_score;
					} else if (force_info.force_no == 2) {
						m_daily_blue_point = force_info.today_score;
						m_total_blue_point = force_info.total_score;
					} else if (force_info.force_no == 3) {
						m_daily_green_point = force_info.today_score;
						m_total_green_point = force_info.total_score;
					}
				}

				// Called after all points are stored.
				dst ();
		});
		
	}
}
}
