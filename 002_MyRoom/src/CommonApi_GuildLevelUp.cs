/*
 * Sends the target level as a decimal string with guild_level_up_check and passes both the result
 * code and the infoS array from the same response to _dst, so the caller can check the code first.
 */
using UnityEngine;
using System;
using KeyValue = System.Collections.Generic.KeyValuePair<string, string>;

/// <summary>
/// 共通API定義
/// ギルドレベルアップ前状態取得
/// </summary>
public partial class CommonApi : CommonUtil
{
	/// <summary>
	/// ギルドレベルアップ可能かどうかの状態を取得
	/// </summary>
	/// <param name="level">レベルアップ先のレベル</param>
	/// <param name="_dst">Api送信結果、ギルドレベルアップアニメ管理情報</param>
	public static void GuildLevelUpCheck(int level, Action<ServerApiResult, GuildLevelUpCheckInfo[]> _dst)
	{
		CommonUtil.PacketEmitStandby<GuildLevelUpCheckResponse>("guild_level_up_check", new string[] { level.ToString() }, (_obj) => { _dst(_obj.result, _obj.infoS); }, (e) => { return null; });
	}
}
