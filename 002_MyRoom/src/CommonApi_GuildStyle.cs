/*
 * Two guild style commands whose callbacks receive the whole response object: guildstyle_use sends
 * the style number as a string, and guildstyle_list sends no arguments.
 */
using UnityEngine;
using System;
using KeyValue = System.Collections.Generic.KeyValuePair<string, string>;

/// <summary>
/// 共通API定義
/// ギルドスタイル関連
/// </summary>
public partial class CommonApi : CommonUtil
{
	// ギルドスタイルの使用
	public static void GuildStyleUse(int _style, Action<GuildStyleUseResponse> dst) 
	{
		CommonUtil.PacketEmitStandby<GuildStyleUseResponse>("guildstyle_use", new string[] { _style.ToString() }, (_response) => { dst(_response); }, (e) => { return null; });
	}

	// 所持ギルドスタイル情報集計
	public static void GuildStyleList(Action<GuildStyleListResponse> dst)
	{
		CommonUtil.PacketEmitStandby<GuildStyleListResponse>("guildstyle_list", new string[] { }, (_response) => { dst(_response); }, (e) => { return null; });
	}
}
