/*
 * Sends the transport_main_tower command with no arguments and passes only the result code from
 * MainTowerTransportResponsePacket to dst, which is where the caller learns the outcome.
 */
using UnityEngine;
using System;
using KeyValue = System.Collections.Generic.KeyValuePair<string, string>;


/// <summary>
/// 共通API定義
/// アリーナ・大武道会関連
/// </summary>
public partial class CommonApi : CommonUtil
{

	//===================================================
	// アリーナ機能
	//===================================================


	/// <summary>
	/// 大武道会 降格処理
	/// </summary>
	/// <param name="dst">成否</param>
	public static void MainTowerTransport(Action<ServerApiResult> dst)
	{
		CommonUtil.PacketEmitStandby<MainTowerTransportResponsePacket>("transport_main_tower", new string[] { }, (packet) => { dst(packet.result); }, (e) => { return null; });
	}
}
