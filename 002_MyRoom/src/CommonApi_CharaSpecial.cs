/*
 * Fetches the special character bonus with the char_get_special_bonus command, sending no
 * arguments, and passes the response's info object to dst.
 */
using UnityEngine;
using System;
using KeyValue = System.Collections.Generic.KeyValuePair<string, string>;

/// <summary>
/// キャラ特別ボーナス取得
/// </summary>
public partial class CommonApi : CommonUtil
{

	/// <summary>
	/// 特別キャラボーナス取得
	/// </summary>
	/// <param name="dst">応答ハンドラ</param>
	public static void GetCharaSpecialBonus(Action<CharSpecialBonusInfo> dst)
	{
		CommonUtil.PacketEmitStandby<CharSpecialBonusInfoResponsePacket>("char_get_special_bonus", new string[] { }, (obj) => { dst(obj.info); }, (e) => { return null; });
	}
}
