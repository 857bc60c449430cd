using UnityEngine;
using System;
using KeyValue = System.Collections.Generic.KeyValuePair<string, string>;


/// <summary>
/// 共通外API定義
/// ログイン機能の共通API定義
/// </summary>
public partial class CommonApi : CommonUtil
{

	/// <summary>
	/// 連続ログイン累計報酬取得数、累計ログイン回数を取得
	/// </summary>
	/// <param name="dst">応答ハンドラー</param>
	public static void GetTotalLoginInfo(Action<int, int> dst)
	{
		// Calls dst with the chain total gain count first and the total login count second. The
		// error handler is null here.
		CommonUtil.PacketEmitStandby<EverydayLoginGetInfoResponsePacket>("everydaylogin_get_chain_total_info", new string[] { }, (obj) => { dst(obj.chain_total_gain_count, obj.chain_total_login_count); }, null);
	}


	/// <summary>
	/// 連続ログインボーナス情報を取得
	/// </summary>
	/// <param name="dst">応答ハンドラー</param>
	/// <param name="total_gain_count_kind">累計報酬を受け取ったデータを取りたい際には使用するシリーズを渡してください
	///									指定が無い場合はカレントのログイン情報が返ってきます
	/// </param>
	public static void EverydayLoginGetInfo(Action<int, int> dst, int total_gain_count_kind = -1)
	{
		// Both counts default to 0, so a reply that leaves either nullable field unset reports 0
		// rather than failing.
		int gain_count = 0, login_count = 0;

		// The default of -1 is sent as "-1" and asks for the current login info; other values
		// select a series.
		CommonUtil.PacketEmitStandby<EverydayLoginGetInfoResponsePacket>("everydaylogin_get_info", new string[] { total_gain_count_kind.ToString() }, (obj) =>
		{
			if (obj.total_login_gain_count != null) gain_count = obj.total_login_gain_count.Value;
			if (obj.total_login_count != null) login_count = obj.total_login_count.Value;

			dst(gain_count, login_count);
		}, null);
	}




	/// <summary>
	/// ログインボーナスを取得
	/// </summary>
	/// <param name="dst">応答ハンドラー</param>
	public static void LoginBonusGet(Action<LoginBonusGetResponsePacket> dst)
	{
		// This overload sends no parameters, and the whole reply packet goes to dst.
		CommonUtil.PacketEmitStandby<LoginBonusGetResponsePacket>("everydaylogin_get", new string[] { }, (obj) => { dst(obj); }, (e) => { return null; });
	}


	/// <summary>
	/// ログインボーナスを取得
	/// </summary>
	/// <param name="packet">リクエストパラメーター</param>
	/// <param name="dst">応答ハンドラー</param>
	public static void LoginBonusGet(Action<LoginBonusGetResponsePacket> dst, LoginBonusGetRequestPacket packet)
	{
		// The request arguments come from packet.GetParams(), so packet must not be null.
		CommonUtil.PacketEmitStandby<LoginBonusGetResponsePacket>("everydaylogin_get", packet.GetParams(), (obj) => { dst(obj); }, (e) => { return null; });
	}
}
