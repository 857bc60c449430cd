/*
 * Wraps the achievement server commands as static calls. Each method sends a named command, with
 * its arguments as strings, through CommonUtil.PacketEmitStandby and hands one field of the typed
 * response to the caller's delegate. Results arrive only through these callbacks, so callers
 * continue their flow inside dst. Several entry points send the same command and differ only in
 * their name or in the delegate type they accept.
 */
using UnityEngine;
using System;
using KeyValue = System.Collections.Generic.KeyValuePair<string, string>;

/// <summary>
/// 共通API定義
/// 実績関連
/// </summary>
public partial class CommonApi : CommonUtil
{


	//===================================================
	// 実績機能
	//===================================================
	
	//---------------------------------------------------
	// 実績開放状態取得
	//---------------------------------------------------



	/// <summary>
	/// 実績開放状態リスト取得
	/// </summary>
	/// <param name="dst">成否</param>
	public static void AchieveStatusListGet(Action<AchieveStatus[]> dst)
	{
		// The request carries no arguments, and dst receives the response's dataS array as it
		// stands.
		CommonUtil.PacketEmitStandby<AchieveStatusListResponsePacket>("achieve_status_list", new string[] { }, (obj) => { dst(obj.dataS); }, (e) => { return null; });
	}




	//---------------------------------------------------
	// 実績取得
	//---------------------------------------------------



	/// <summary>
	/// 現在受取可能な実績を取得
	/// </summary>
	/// <param name="dst">受け取り可能な実績番号</param>
	public static void AchieveClearListGet(Action<int[]> dst)
	{
		CommonUtil.PacketEmitStandby<AchieveClearListResponsePacket>("achieve_clear_list", new string[] { }, (obj) =>
		{
			// Builds an array with one slot per returned element, so an empty clear list yields an
			// empty array rather than null.
			int[] clear_achieveS = new int[obj.clear_achieveS.Length];

			for (int i = 0; i < clear_achieveS.Length; i++)
			{
				// Only the achievement number of each entry is kept, in server order; example:
				// entries with achive_no 3 and 7 become {3, 7}.
				clear_achieveS[i] = obj.clear_achieveS[i].achive_no;
			}

			dst(clear_achieveS);
		}
		, (e) => { return null; });
	}


	/// <summary>
	/// 現在受取可能な実績を取得
	/// </summary>
	/// <param name="dst">受け取り可能な実績番号</param>
	public static void AchieveClearListGet(Action<AchieveClearInfo[]> dst)
	{
		// Sends the same achieve_clear_list command as the int[] overload but passes the full
		// AchieveClearInfo elements through unchanged.
		CommonUtil.PacketEmitStandby<AchieveClearListResponsePacket>("achieve_clear_list", new string[] { }, (obj) => { dst(obj.clear_achieveS); }, (e) => { return null; });
	}


	/// <summary>
	/// 現在受取可能な実績を取得
	/// </summary>
	/// <param name="dst">受け取り可能な実績番号</param>
	public static void AchieveClearListGet_Request(Action<AchieveClearInfo[]> dst)
	{
		CommonUtil.PacketEmitStandby<AchieveClearListResponsePacket>("achieve_clear_list", new string[] { }, (obj) => { dst(obj.clear_achieveS); }, (e) => { return null; });
	}


	/// <summary>
	/// 現在受取可能な実績を取得
	/// </summary>
	/// <param name="dst">受け取り可能な実績番号</param>
	public static void AchieveClearListGet_User(Action<AchieveClearInfo[]> dst)
	{
		CommonUtil.PacketEmitStandby<AchieveClearListResponsePacket>("achieve_clear_list", new string[] { }, (obj) => { dst(obj.clear_achieveS); }, (e) => { return null; });
	}




	//---------------------------------------------------
	// 実績イベントの報告
	//---------------------------------------------------



	/// <summary>
	/// 実績対象項目をイベント扱いにして実施
	/// </summary>
	/// <param name="achievementid">実績ID</param>
	/// <param name="val">加算値</param>
	/// <param name="dst">APIの結果</param>
	public static void AchieveEvent(int achievementid, int val, Action<ServerApiResult> dst)
	{
		// The id and the value both travel as decimal strings, in that order; dst receives only
		// the result code from the response.
		CommonUtil.PacketEmitStandby<AchieveEventResponsePacket>("achieve_evt", new string[] { achievementid.ToString(), val.ToString() }, (obj) => { dst(obj.result); }, (e) => { return null; });
	}




	//---------------------------------------------------
	// 実績受取
	//---------------------------------------------------



	/// <summary>
	/// 受け取り可能な実績の受取
	/// 受け取りでの獲得可能な報酬情報mと、
	/// すでに受け取っている実績のステータスのセットが返却される
	/// </summary>
	/// <param name="dst">受け取り報酬と実績状態</param>
	public static void AchieveGainExecute(Action<AchieveGainResponsePacket> dst)
	{
		// dst receives the whole response packet, so the caller reads both the reward data and the
		// achievement status from one object.
		CommonUtil.PacketEmitStandby<AchieveGainResponsePacket>("achieve_gain", new string[] { }, (obj) => { dst(obj); }, (e) => { return null; });
	}


	/// <summary>
	/// 受け取り可能な実績の受取
	/// 受け取りでの獲得可能な報酬情報mと、
	/// すでに受け取っている実績のステータスのセットが返却される
	/// </summary>
	/// <param name="dst">受け取り報酬と実績状態</param>
	public static void AchieveGainExecute_Request(Action<AchieveGainResponsePacket> dst)
	{
		// Sends the same achieve_gain request, with the same handling, as AchieveGainExecute.
		CommonUtil.PacketEmitStandby<AchieveGainResponsePacket>("achieve_gain", new string[] { }, (obj) => { dst(obj); }, (e) => { return null; });
	}
}
