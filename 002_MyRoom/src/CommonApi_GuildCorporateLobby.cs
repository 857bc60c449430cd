/*
 * Provides two guild skill commands for the corporate base: one uses a guild skill and reports
 * only the result code, and the other fetches the guild skill list and passes its infoS array to
 * dst. Neither sends any arguments.
 */
using UnityEngine;
using System;
using KeyValue = System.Collections.Generic.KeyValuePair<string, string>;

/// <summary>
/// 共通API定義
/// ギルド法人拠点上でのスキル関連
/// </summary>
public partial class CommonApi : CommonUtil
{
	/// <summary>
	/// ギルド法人拠点上で、法人がギルドスキルを使用する
	/// </summary>
	/// <param name="dst">結果応答</param>
	public static void GuildSkillUseGuild(Action<ServerApiResult> dst)
	{
		CommonUtil.PacketEmitStandby<GuildSkillUseResponse>("guild_skill_use_guild", new string[] { }, (obj) => { dst(obj.result); }, (e) => { return null; });
	}




	//---------------------------------------------------
	// ギルドスキル取得
	//---------------------------------------------------




	/// <summary>
	/// ギルド法人拠点上で、ギルドスキル情報を取得
	/// </summary>
	/// <param name="dst">ギルドスキル情報</param>
	public static void GuildSkillListInfoGuild(Action<GuildSkillInfo[]> dst)
	{
		CommonUtil.PacketEmitStandby<GuildSkillListResponse>("guild_skill_list_guild", new string[] { }, (obj) => { dst(obj.infoS); }, (e) => { return null; });
	}
}
