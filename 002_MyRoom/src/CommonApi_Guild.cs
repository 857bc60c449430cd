/*
 * Wraps guild commands whose replies are plain string arrays. Each method parses the entries it
 * needs with int.Parse and hands the numbers to its callback; a non-numeric entry makes int.Parse
 * throw before the callback runs.
 */
using UnityEngine;
using System;
using KeyValue = System.Collections.Generic.KeyValuePair<string, string>;


/// <summary>
/// 共通API定義
/// ギルド関連
/// </summary>
public partial class CommonApi : CommonUtil
{
    //===================================================
    // ギルド機能
    //===================================================



    /// <summary>
    /// ギルドメンバー削除(何処でも処理)
    /// </summary>
    /// <param name="_target_member_charid">削除対象のキャラ</param>
    /// <param name="_dst">結果</param>
    public static void GuildMemberCharDissolve(string _target_member_charid, Action<ServerApiResult> _dst)
	{
		CommonUtil.PacketEmitStandby("guild_member_chardissolve", new string[] { _target_member_charid }, (res) => { _dst((ServerApiResult)int.Parse(res[0]));}, (e) => { return null; });
	}




	/// <summary>
	/// ギルド内の自キャラの貢献度を取得
	/// </summary>
	/// <param name="dst">取得結果</param>
	public static void GetGuildSelfContribute(Action<int> _dst)
	{
		// Uses the PacketEmitStandby overload that takes no error handler; _dst receives the first
		// returned value as an int.
		PacketEmitStandby("guild_get_self_contribute", new string[] { }, _result => _dst(int.Parse(_result[0])));
	}


	/// <summary>
	/// 自キャラのギルドの戦闘可能状態判定
	/// </summary>
	/// <param name="_isBusyDst">通常フィールド、法人拠点フィールドでの戦闘参加可否</param>
	public static void GetGuildIsBusy(Action<int, int> _isBusyDst)
	{
		// Needs at least two returned values: the first goes to the normal-field argument and the
		// second to the corporate-base-field argument, in that order.
		PacketEmitStandby("guild_get_isbusy", new string[] { }, _result => _isBusyDst(int.Parse(_result[0]), int.Parse(_result[1])));
	}
}
