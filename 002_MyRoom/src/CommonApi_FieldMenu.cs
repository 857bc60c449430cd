/*
 * Groups the map radar query with three kizuna record commands. The radar call reads a typed
 * response packet. The kizuna calls use the untyped form of PacketEmitStandby and parse the first
 * returned string as a ServerApiResult code.
 */
using UnityEngine;
using System;
using KeyValue = System.Collections.Generic.KeyValuePair<string, string>;


/// <summary>
/// 共通API定義
/// フィールドメニュー関連
/// </summary>
public partial class CommonApi : CommonUtil
{

	//===================================================
	// マップレーダー機能
	//===================================================

	//---------------------------------------------------
	// マップレーダー情報取得
	//---------------------------------------------------



	/// <summary>
	/// 現在表示されている画面エリア内にいるユーザ件数を取得
	/// </summary>
	/// <param name="areaid">エリアID</param>
	/// <param name="mode">マップ画面の表示モード</param>
	/// <param name="dst">応答関数</param>
	public static void MapRadarSearch(int areaid, GameConstants.MapMode mode, Action<MapRadarResponsePacket.MapRadarElement[]> dst)
	{
		// The mode is sent with ToString(), which for an enum yields the member name, not its
		// number; the int casts used for enums elsewhere in CommonApi send numbers.
		CommonUtil.PacketEmitStandby<MapRadarResponsePacket>("map_radar", new string[] { areaid.ToString(), mode.ToString() }, (obj) => { dst(obj.dataS); }, (e) => { return null; });
	}




	//----------------------------------------------------
	// 魂の記録関数群
	//----------------------------------------------------



	/// <summary>
	/// 魂の記録:ベストギルドランキング１～５位を設定
	/// </summary>
	/// <param name="dst">応答ハンドラー</param>
	public static void SetKizunaRecordGuildRank(Action<ServerApiResult> dst)
	{
		// res[0] must hold a decimal integer, because int.Parse throws on anything else; the
		// number is cast to ServerApiResult without a range check, and the two calls below follow
		// the same pattern.
		CommonUtil.PacketEmitStandby("kizuna_record_guild_rank", new string[] { }, (res) => { dst((ServerApiResult)int.Parse(res[0])); }, (e) => { return null; });
	}


	/// <summary>
	/// 魂の記録：貢献度を設定
	/// </summary>
	/// <param name="dst">応答ハンドラー</param>
	public static void SetKizunaRecordGuildContribute(Action<ServerApiResult> dst)
	{
		CommonUtil.PacketEmitStandby("kizuna_record_guild_contribute", new string[] { }, (res) => { dst((ServerApiResult)int.Parse(res[0])); }, (e) => { return null; });
	}

	/// <summary>
	/// 魂の記録：ギルドの記録を設定
	/// </summary>
	/// <param name="dst">応答ハンドラー</param>
	public static void SetKizunaRecordGuildCountry(Action<ServerApiResult> dst)
	{
		CommonUtil.PacketEmitStandby("kizuna_record_guilds", new string[] { }, (res) => { dst((ServerApiResult)int.Parse(res[0])); }, (e) => { return null; });
	}
}
