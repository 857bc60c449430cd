/*
 * Sets and reads the instructions given to team members. Setting sends the team type number, the
 * instruction and the passive move strings, then parses the first raw result as a ServerApiResult.
 * Reading sends no team and filters the reply by the team number it carries.
 */
using UnityEngine;
using System;
using KeyValue = System.Collections.Generic.KeyValuePair<string, string>;


/// <summary>
/// 共通API定義
/// 如何なる時でも利用可能なフィールドメニュー関連共通事項
/// </summary>
public partial class CommonApi : CommonUtil
{

	//---------------------------------------------------
	// チームメンバーへの指示
	//---------------------------------------------------



	/// <summary>
	/// チームメンバーへの指示情報セット
	/// </summary>
	/// <param name="team_type">パーティ情報</param>
	/// <param name="instruction">指示</param>
	/// <param name="passive">パッシブムーブ</param>
	public static void InstructionToTeamMember(GameConstants.TeamType team_type, string instruction, string passive, Action<ServerApiResult> dst)
	{
		CommonUtil.PacketEmitStandby("set_team_member_instruction", new string[] { ((int)team_type).ToString(), instruction, passive }, (result) => { dst((ServerApiResult)int.Parse(result[0])); }, (e) => { return null; });
	}




	/// <summary>
	/// 指定パーティの指示を照会
	/// </summary>
	/// <param name="team_type">パーティ情報</param>
	/// <param name="dst">応答</param>
	public static void GetTeamMemberInstruction(GameConstants.TeamType team_type, Action<string> dst)
	{
		// The request names no team; the reply carries one in res[0], and dst receives res[1] only
		// when that number matches team_type, so on a mismatch dst is never called.
		CommonUtil.PacketEmitStandby("get_team_member_instruction", new string[] { }, (res) => { if (int.Parse(res[0]) == (int)team_type) { dst(res[1]); } });
	}




	/// <summary>
	/// パーティ１の指示を照会
	/// </summary>
	/// <param name="dst">応答</param>
	public static void GetTeamMemberInstruction_T1(Action<string> dst)
	{
		// Party 1 maps to TeamType.RED here, and party 2, in the next method, maps to BLUE.
		GetTeamMemberInstruction(GameConstants.TeamType.RED, dst);
	}




	/// <summary>
	/// パーティ２の指示を照会
	/// </summary>
	/// <param name="dst">応答</param>
	public static void GetTeamMemberInstruction_T2(Action<string> dst)
	{
		GetTeamMemberInstruction(GameConstants.TeamType.BLUE, dst);
	}




	/// <summary>
	/// バトル相手以外の所属パーティを取得
	/// </summary>
	/// <param name="dst">応答ハンドラー</param>
	public static void GetBelongingPartyOtherBattler(Action<int> dst)
	{
		// Sends no arguments and parses the first returned value as the party number passed to
		// dst.
		PacketEmitStandby("check_battle_other_party", new string[] { }, (_res) => dst(int.Parse(_res[0])));
	}
}
