/*
 * Asks for the number of Super Night Watches grabbed and parses the first returned string as an
 * int for _dst; int.Parse throws if that entry is not a decimal number.
 */
using UnityEngine;
using System;
using KeyValue = System.Collections.Generic.KeyValuePair<string, string>;

/// <summary>
/// 共通API定義
/// 特殊アイテム関連
/// </summary>
public partial class CommonApi : CommonUtil
{



	/// <summary>
	/// スーパーナイトウォッチを掴んだ個数を取得
	/// </summary>
	/// <param name="_dst">スーパーナヨイトウォッチを掴んだ個数</param>
	public static void GetAcquiredSuperNightWatchNumber(Action<int> _dst)
	{
		CommonUtil.PacketEmitStandby("act_get_super_nite_watch_num", new string[] { },
			(_result) =>
			{
				int watch_number = int.Parse(_result[0]);

				_dst(watch_number);
			}
		);
	}
}
