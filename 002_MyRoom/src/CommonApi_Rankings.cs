/*
 * Wraps the technical battle ranking commands. The single and multi rankings share
 * TechnicalBattleRankingResponsePacket but use different commands and read different arrays from
 * it. The personal and guild best rankings share one command, and a fixed first argument selects
 * between them. The guild member list call returns the whole response.
 */
using UnityEngine;
using System;
using KeyValue = System.Collections.Generic.KeyValuePair<string, string>;


/// <summary>
/// 共通API定義
/// ランキング関連
/// </summary>
public partial class CommonApi : CommonUtil
{

	//===================================================
	// ランキング機能
	//===================================================

	//---------------------------------------------------
	// 各種ランキングリスト
	//---------------------------------------------------



	/// <summary>
	/// 戦技ランキング取得シングル
	/// </summary>
	/// <param name="team_type">チームタイプ</param>
	/// <param name="dst">応答ハンドラ</param>
	public static void TechnicalBattleRankingListGetSingle(GameConstants.TeamType team_type, Action<TechnicalBattleRankingSingle[]> dst)
	{
		// The team type is sent as its integer value, and single_dataS is the array passed on to
		// dst.
		CommonUtil.PacketEmitStandby<TechnicalBattleRankingResponsePacket>("tbattle_rank_list_s", new string[] { ((int)team_type).ToString() }, (obj) => { dst(obj.single_dataS); }, (e) => { return null; });
	}


	/// <summary>
	/// 戦技ランキング取得マルチ
	/// </summary>
	/// <param name="team_type">チームタイプ</param>
	/// <param name="dst">応答ハンドラ</param>
	public static void TechnicalBattleRankingListGetMulti(GameConstants.TeamType team_type, Action<TechnicalBattleRankingMulti[]> dst)
	{
		// Reads multi_dataS from the same response type; single_dataS is not used here.
		CommonUtil.PacketEmitStandby<TechnicalBattleRankingResponsePacket>("tbattle_rank_list_m", new string[] { ((int)team_type).ToString() }, (obj) => { dst(obj.multi_dataS); }, (e) => { return null; });
	}


	/// <summary>
	/// 戦技でのベストランキング取得（個人のみ）
	/// </summary>
	/// <param name="dst">応答ハンドラ</param>
	public static void TechnicalBattleBestRankingListGetPersonal(Action<TechnicalBattleBestRankingInfo[]> dst)
	{
		// The fixed argument "0" selects the personal list, while GetGuild sends "1" with the same
		// command.
		CommonUtil.PacketEmitStandby<TechnicalBattleBestRankingListResponsePacket>("tbattle_best_rank_list", new string[] { "0" }, (obj) => { dst(obj.infoS); }, (e) => { return null; });
	}


	/// <summary>
	/// 戦技でのベストランキング取得（ギルドのみ）
	/// </summary>
	/// <param name="dst">応答ハンドラ</param>
	public static void TechnicalBattleBestRankingListGetGuild(Action<TechnicalBattleBestRankingInfo[]> dst)
	{
		CommonUtil.PacketEmitStandby<TechnicalBattleBestRankingListResponsePacket>("tbattle_best_rank_list", new string[] { "1" }, (obj) => { dst(obj.infoS); }, (e) => { return null; });
	}


	/// <summary>
	/// 戦技ベストランキングのギルドメンバリストを取得
	/// </summary>
	/// <param name="groupid">ギルド')GroupID</param>
	/// <param name="isNext">1==次ページを要求、-1==前ページを要求、0==指定ページを要求</param>
	/// <param name="page">次ページ、前ページを要求できない場合に指定ページを要求</param>
	public static void TechnicalBattleGuildMemberList(string groupid, int isNext, int page, Action<TechnicalBattleGuildMemberListResponsePacket> dst)
	{
		// isNext and page travel as decimal strings; per the parameter notes, 1 asks for the next
		// page, -1 for the previous one, and 0 for the page given in page.
		CommonUtil.PacketEmitStandby<TechnicalBattleGuildMemberListResponsePacket>("tbattle_guild_member_list", new string[] {
			groupid, isNext.ToString(), page.ToString()
		}, (obj) => { dst(obj); }, (e) => { return null; });
	}
}
