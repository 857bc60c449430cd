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
		// Calls dst with the bonuses given in the current run first and the login total second,
		// 0 each when the server has no record. The error handler is null here.
		CommonUtil.PacketEmitStandby<EverydayLoginGetInfoResponsePacket>("everydaylogin_get_chain_total_info", new string[] { }, (obj) => { var info = obj.GetInfo(); dst(info != null ? info.gift_count : 0, info != null ? info.total_login : 0); }, null);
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
		// Both counts default to 0, so a reply without a record reports 0 rather than failing.
		int gain_count = 0, login_count = 0;

		// The default of -1 is sent as "-1" and asks for the current login info; other values
		// select a series.
		CommonUtil.PacketEmitStandby<EverydayLoginGetInfoResponsePacket>("everydaylogin_get_info", new string[] { total_gain_count_kind.ToString() }, (obj) =>
		{
			var info = obj.GetInfo();
			if (info != null) gain_count = info.total_gift_count;
			if (info != null) login_count = info.total_login;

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
		// The packet itself is sent, so packet must not be null.
		NetManager.inst.ExchangePacket<LoginBonusGetResponsePacket>((obj) => { dst(obj); }, packet);
	}
}
