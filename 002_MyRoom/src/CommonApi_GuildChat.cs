/*
 * Wraps the guild chat commands for posting a message, listing messages and marking one as read.
 * Posting and listing read typed responses, while marking as read parses the first raw result
 * string as a ServerApiResult.
 */
using UnityEngine;
using System;
using KeyValue = System.Collections.Generic.KeyValuePair<string, string>;


/// <summary>
/// 共通API定義
/// ギルドチャット関連
/// </summary>
public partial class CommonApi : CommonUtil
{

	//===================================================
	// ギルドチャット機能
	//===================================================



	/// <summary>
	/// ギルドチャットのメッセージの投稿
	/// </summary>
	/// <param name="info">メッセージ内容</param>
	/// <param name="dst">成否</param>
	public static void GuildMessagePost(string info, Action<ServerApiResult> dst)
	{
		// The message text is the only argument and is sent as given; this call passes null as its
		// error handler instead of a lambda.
		CommonUtil.PacketEmitStandby<GuildMessagePostResponse>("guild_msg_post", new string[] { info }, (obj) => { dst(obj.result); }, null);
	}


	/// <summary>
	/// ギルドでのメッセージ一覧取得
	/// </summary>
	/// <param name="dst">ギルドメッセージのメッセージリスト</param>
	public static void GuildMessageList(Action<GuildMessageElement[]> dst)
	{
		CommonUtil.PacketEmitStandby<GuildMessageListResponse>("guild_msg_list", new string[] { }, (obj) => { dst(obj.infoS); }, (e) => { return null; });
	}


	/// <summary>
	/// ギルドメッセージの既読更新
	/// </summary>
	/// <param name="id">メッセージのid</param>
	/// <param name="dst">成否</param>
	public static void GuildMessageReaded(string id, Action<ServerApiResult> dst)
	{
		// The message id is sent as given, and res[0] must be a decimal integer for int.Parse to
		// succeed.
		CommonUtil.PacketEmitStandby("guild_msg_readed", new string[] { id }, (res) => { dst((ServerApiResult)int.Parse(res[0])); }, (e) => { return null; });
	}
}
