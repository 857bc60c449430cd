/*
 * Wraps the blacklist server commands: fetching the list, adding or removing a character under a
 * blacklist type, and reporting a character. Each method builds its argument strings, sends them
 * through CommonUtil.PacketEmitStandby and forwards one field of the typed response to dst.
 */
using UnityEngine;
using System;
using KeyValue = System.Collections.Generic.KeyValuePair<string, string>;


/// <summary>
/// 共通API定義
/// BlackList関連
/// </summary>
public partial class CommonApi : CommonUtil
{
	//===================================================
	// ブラックリスト機能
	//===================================================

	//---------------------------------------------------
	// ブラックリスト取得
	//---------------------------------------------------



	/// <summary>
	/// ブラックリスト取得
	/// </summary>
	/// <param name="dst">成否</param>
	public static void GetBlackList(Action<BlackListElement[]> dst)
	{
		CommonUtil.PacketEmitStandby<BlackListGetResponsePacket>("bl_get", new string[] { }, (obj) => { dst(obj.infoS); }, (e) => { return null; });
	}




	//---------------------------------------------------
	// ブラックリスト登録・削除
	//---------------------------------------------------



	/// <summary>
	/// ブラックリスト登録
	/// </summary>
	/// <param name="charid">キャラID</param>
	/// <param name="type">ブラックリストの種類</param>
	/// <param name="dst">成否</param>
	public static void BlackListInsert(string charid, BlackListType type, Action<ServerApiResult> dst)
	{
		// The type is sent as its integer value, not its name, so the server and BlackListType
		// must agree on the numbering; insert and delete share this argument layout and the
		// BlackListChangeResponsePacket type.
		CommonUtil.PacketEmitStandby<BlackListChangeResponsePacket>("bl_insert", new string[] { charid, ((int)type).ToString() }, (obj) => { dst(obj.result); }, (e) => { return null; });
	}


	/// <summary>
	/// ブラックリスト削除
	/// </summary>
	/// <param name="charid">キャラID</param>
	/// <param name="type">ブラックリストの種類</param>
	/// <param name="dst">成否</param>
	public static void BlackListDelete(string charid, BlackListType type, Action<ServerApiResult> dst)
	{
		CommonUtil.PacketEmitStandby<BlackListChangeResponsePacket>("bl_delete", new string[] { charid, ((int)type).ToString() }, (obj) => { dst(obj.result); }, (e) => { return null; });
	}




	//---------------------------------------------------
	// ブラックリスト通報
	//---------------------------------------------------



	/// <summary>
	/// ブラックリスト通報
	/// </summary>
	/// <param name="charid">キャラID</param>
	/// <param name="dst">成否</param>
	public static void BlackListReport(string charid, Action<ServerApiResult> dst)
	{
		// Only the character id is sent, with no blacklist type, and the reply is read as its own
		// BlackReportResponsePacket type rather than the change response.
		CommonUtil.PacketEmitStandby<BlackReportResponsePacket>("bl_report", new string[] { charid }, (obj) => { dst(obj.result); }, (e) => { return null; });
	}
}
