/*
 * Requests an update of the time-based experience bonus and unpacks the raw result strings into
 * two ints and two ratios for _dst.
 */
using UnityEngine;
using System;
using KeyValue = System.Collections.Generic.KeyValuePair<string, string>;


/// <summary>
/// 共通API定義
/// 時間ボーナス機能
/// </summary>
public partial class CommonApi : CommonUtil
{



	//---------------------------------------------------
	// 経験値時間ボーナス更新指示
	//---------------------------------------------------



	/// <summary>
	/// 時間経過によるボーナス更新
	/// </summary>
	/// <param name="_dst">経過時間と経験値上昇比率</param>
	public static void UpdateExpTime(Action<int, int, float, float> _dst)
	{
		PacketEmitStandby("update_expbonustime", new string[] { }, (_result) =>
		{
			// The first two values are required integers; the third and fourth are optional, sent
			// in thousandths and divided by 1000, so "1500" becomes 1.5f, and a missing one
			// becomes 0.
			_dst(
				int.Parse(_result[0]),
				int.Parse(_result[1]),
				_result.Length > 2 ? int.Parse(_result[2]) / 1000.0f : 0.0f, 
				_result.Length > 3 ? int.Parse(_result[3]) / 1000.0f : 0.0f
			);
		});
	}
}
