/*
 * Wraps the inventory commands: fetching the full item list, with or without request parameters,
 * and locking or unlocking one item. Each passes either the typed response or its result code to
 * dst.
 */
using UnityEngine;
using System;
using KeyValue = System.Collections.Generic.KeyValuePair<string, string>;


/// <summary>
/// 共通API定義
/// インベントリ関連
/// </summary>
public partial class CommonApi : CommonUtil
{
	//===================================================
	// インベントリ機能
	//===================================================

	//---------------------------------------------------
	// インベントリアイテム一覧
	//---------------------------------------------------



	/// <summary>
	/// インベントリ上のアイテムリストを全件取得
	/// </summary>
	/// <param name="dst">取得した所持アイテム情報</param>
	public static void InventoryTotalRequest(Action<InventoryFullListResponsePacket> dst)
	{
		CommonUtil.PacketEmitStandby<InventoryFullListResponsePacket>("inventory_total", new string[] { }, (obj) => { dst(obj); }, (e) => { return null; });
	}


	/// <summary>
	/// インベントリ上のアイテムリストを全件取得
	/// </summary>
	/// <param name="dst">取得した所持アイテム情報</param>
	public static void InventoryTotalRequest(Action<InventoryFullListResponsePacket> dst, InventoryFullListRequestPacket packet)
	{
		// Arguments come from packet.GetParams(), so packet must not be null; both overloads use
		// the same command and response type and differ only in these arguments.
		CommonUtil.PacketEmitStandby<InventoryFullListResponsePacket>("inventory_total", packet.GetParams(), (obj) => { dst(obj); }, (e) => { return null; });
	}




	//---------------------------------------------------
	// アイテムのロック制御
	//---------------------------------------------------




	/// <summary>
	/// アイテムロック処理
	/// </summary>
	/// <param name="itemid">アイテムID</param>
	/// <param name="isLock">1:ロック, 0:解除</param>
	/// <param name="dst">成否</param>
	public static void ItemLockExecute(string itemid, int isLock, Action<ServerApiResult> dst)
	{
		// isLock travels as its decimal string, with 1 to lock and 0 to unlock per the parameter
		// notes; nothing here limits it to those two values.
		CommonUtil.PacketEmitStandby<ItemLockResponse>("item_lock", new string[] { itemid, isLock.ToString() }, (obj) => { dst(obj.result); }, (e) => { return null; });
	}
}
