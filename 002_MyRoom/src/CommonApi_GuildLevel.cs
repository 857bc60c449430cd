using UnityEngine;
using System;
using KeyValue = System.Collections.Generic.KeyValuePair<string, string>;


/// <summary>
/// 共通API定義
/// ギルドレベルリーダブル関連
/// </summary>
public partial class CommonApi : CommonUtil
{

	//===================================================
	// ギルドレベルリーダブル機能
	//===================================================



	/// <summary>
	/// ギルドレベルリーダブル操作
	/// </summary>
	/// <param name="_level">リーダブルレベル</param>
	/// <param name="_isReadable">0/1 有効/無効</param>
	/// <param name="_dst">結果取得結果</param>
	public static void GuildReadable(int _level, int _isReadable, Action<ServerApiResult> _dst)
	{
		// Uses the PacketEmitStandby overload without an error handler. resBuf[0] is parsed as the
		// result code, and _level is sent before _isReadable.
		PacketEmitStandby("guild_readable", new string[] { _level.ToString(), _isReadable.ToString() }, resBuf => _dst((ServerApiResult)int.Parse(resBuf[0])) ); 
	}
}
