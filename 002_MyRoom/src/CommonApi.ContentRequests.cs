/*
 * Wraps game-server endpoints for the guild room, a score event, push notifications, the my room
 * feature and the inventory as static coroutine factories on CommonApi. Nearly every method picks
 * an endpoint from NetworkDefine.Content and hands Get, Post or Request three things: a request
 * packet, a typed callback and a response factory. It then returns the IEnumerator from that call
 * for the caller to run. The callbacks narrow each parsed response to what the caller asked for:
 * the whole packet, its result code, or one field. Get and Post calls send the shared static
 * RequestPacket, so methods that build a packet store it there first, while the others send
 * whatever it already holds; Request calls send null. The inventory method is the only iterator
 * here, chaining two fetches and merging their results.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using UnityEngine.Networking;

using System.Linq.Expressions;

public partial class CommonApi : CommonUtil {
	#region GuildRoom
	/// <summary>
	/// Get's enumerator is returned directly. The anonymous delegate receives the packet built by
	/// the GuildRoomFarmHarvestResponsePacket factory and passes it through unchanged, so the
	/// caller reads every field itself.
	/// </summary>
	public static IEnumerator GetGuildRoomStart( Action<GuildRoomFarmHarvestResponsePacket> dst ) { // ギルドルーム収穫情報取得
		return Get( NetworkDefine.Content.GuildRoom.Farm, RequestPacket,
			delegate(GuildRoomFarmHarvestResponsePacket obj) { dst(obj); }, ResponsePacketFactory<GuildRoomFarmHarvestResponsePacket.Factory> );
	}
	/// <summary>
	/// Uses the same Farm endpoint as the harvest-info read above, but sends it with Post. Only the
	/// packet's result code reaches dst, so success or failure is all the caller learns.
	/// </summary>
	public static IEnumerator GuildHarvest( Action<ServerApiResult>dst ) { //ギルドルーム収穫物受取
		return Post( NetworkDefine.Content.GuildRoom.Farm, RequestPacket,
			delegate(GuildRoomFarmHarvestGainResponsePacket obj) { dst(obj.result); }, ResponsePacketFactory<GuildRoomFarmHarvestGainResponsePacket.Factory> );
	}
	/// <summary>
	/// Posts to the Furniture endpoint with the current shared RequestPacket and reports only the
	/// result code.
	/// </summary>
	public static IEnumerator GuildRoomFurnitureSel( Action<ServerApiResult>dst ) { //ギルドルーム家具リスト解放
		return Post( NetworkDefine.Content.GuildRoom.Furniture, RequestPacket,
			delegate(GuildRoomFurnitureSelResponsePacket obj) { dst(obj.result); }, ResponsePacketFactory<GuildRoomFurnitureSelResponsePacket.Factory> );
	}
	/// <summary>
	/// Unwraps the response to its count field, so dst gets a plain int rather than the packet.
	/// </summary>
	public static IEnumerator GetDailyDeleteCount( Action<int>dst ) { // 1日の削除したキャラクター数
		return Get( NetworkDefine.Content.GuildRoom.DailyCharacterDeleteCount, RequestPacket,
			delegate(AccountDailyCharacterDeleteCountResponsePacket obj) { dst(obj.count); }, ResponsePacketFactory<AccountDailyCharacterDeleteCountResponsePacket.Factory> );
	}
	/// <summary>
	/// Hands the full facility-info packet to dst.
	/// </summary>
	public static IEnumerator GetGuildRoomPeltaTrofo( Action<GuildRoomPeltaTrofoResponsePacket>dst ) { // 解放設備の情報取得
		return Get( NetworkDefine.Content.GuildRoom.GuildRoomPeltaTrofo, RequestPacket,
			delegate(GuildRoomPeltaTrofoResponsePacket obj) { dst(obj); }, ResponsePacketFactory<GuildRoomPeltaTrofoResponsePacket.Factory> );
	}
	/// <summary>
	/// One of the few Get/Post wrappers here that fills RequestPacket itself; the lock flag and
	/// slot number travel in the packet built on the next line.
	/// </summary>
	public static IEnumerator GuildRoomHouseSlotLock( bool lock1, int slot_no, Action<ServerApiResult>dst ) { // 部屋のロック処理
		// The assignment must come before the call, because RequestPacket is read as an argument
		// when Post is invoked, so the packet built here is the one sent. It also stays in the
		// shared member for later wrappers that send it without setting it.
		RequestPacket = GuildRoomHouseSlotLockRequestPacket.CreatePacket( lock1, slot_no );
		return Post( NetworkDefine.Content.GuildRoom.House.SlotLockCommand, RequestPacket,
			delegate(GuildRoomHouseSlotLockResponsePacket obj) { dst(obj.result); }, ResponsePacketFactory<GuildRoomHouseSlotLockResponsePacket.Factory> );
	}
	/// <summary>
	/// Returns only the info array of material entries, not the packet.
	/// </summary>
	public static IEnumerator GetGuildRoomMaterialData( Action<GuildRoomMaterialInfo[]>dst ) { // ギルドルーム修繕のための素材情報を取得
		return Get( NetworkDefine.Content.GuildRoom.House.MATERIAL, RequestPacket,
			delegate(GuildRoomMaterialInfoResponsePacket obj) { dst(obj.info); }, ResponsePacketFactory<GuildRoomMaterialInfoResponsePacket.Factory> );
	}
	public static IEnumerator GuildRoomHouseRebuild( int money, Action<ServerApiResult>dst ) { // ギルド修繕
		// Replaces the shared packet with a freshly constructed one that carries no arguments from
		// this method.
		RequestPacket = new GuildRoomHouseCreateRequestPacket();
		return Post( NetworkDefine.Content.GuildRoom.HouseCreate, RequestPacket,
			delegate(GuildRoomHouseCreateResponsePacket obj) { dst(obj.result); }, ResponsePacketFactory<GuildRoomHouseCreateResponsePacket.Factory> );
	}
	/// <summary>
	/// dst receives the info array of slot entries rather than the packet.
	/// </summary>
	public static IEnumerator GuildRoomHouseSlotInfo ( Action<GuildRoomHouseSlotInfo[]>dst ) { // ギルドルーム解放部屋一覧取得
		return Get( NetworkDefine.Content.GuildRoom.HouseSlotInfo, RequestPacket,
			delegate(GuildRoomHouseSlotInfoResponsePacket obj) { dst(obj.info); }, ResponsePacketFactory<GuildRoomHouseSlotInfoResponsePacket.Factory> );
	}
	/// <summary>
	/// data pairs an int key with a FISH3 value for each placement; both it and the room category
	/// go into the request packet.
	/// </summary>
	public static IEnumerator GuildRoomHouseLayoutChange( List<KeyValuePair<int, FISH3>>data, GuildRoomFurnitureSlotDefine.RoomCategory room, Action<ServerApiResult>dst ) { // ギルドルーム家具配置保存
		// An explicit enum cast converts by underlying numeric value, not by name, so RoomCategory
		// and GuildRoomCategory have to keep matching values. For example, a RoomCategory member
		// with value 2 becomes whichever GuildRoomCategory member has value 2.
		GuildRoomCategory category = (GuildRoomCategory)room;
		// The packet type is fully qualified through NetworkDefine.Content.GuildRoom.Request; it
		// becomes the shared RequestPacket and is then posted.
		RequestPacket = new NetworkDefine.Content.GuildRoom.Request.GuildRoomHouseLayoutChangeRequestPacket(data, category);
		return Post( NetworkDefine.Content.GuildRoom.HouseLayoutChange, RequestPacket,
			delegate(GuildRoomHouseLayoutChangeResponsePacket obj) { dst(obj.result); }, ResponsePacketFactory<GuildRoomHouseLayoutChangeResponsePacket.Factory> );
	}
	/// <summary>
	/// Unlike most Get wrappers here, this one builds its own packet so the category is sent with
	/// the request; the whole response packet is returned.
	/// </summary>
	public static IEnumerator GuildRoomHouseCreateCategoryGet(GuildRoomFurnitureSlotDefine.RoomCategory category, Action<GuildRoomHouseCreateCategoryGetResponsePacket> dst ) { // 部屋のカテゴリ取得
		// Uses the same value-based enum cast as in GuildRoomHouseLayoutChange.
		GuildRoomCategory guild_category = (GuildRoomCategory)category;
		RequestPacket = new NetworkDefine.Content.GuildRoom.Request.GuildRoomHouseCreateCategoryGetRequestPacket( guild_category );
		return Get( NetworkDefine.Content.GuildRoom.HouseCreateCategoryGet, RequestPacket,
			delegate(GuildRoomHouseCreateCategoryGetResponsePacket packet) { dst(packet); }, ResponsePacketFactory<GuildRoomHouseCreateCategoryGetResponsePacket.Factory> );
	}
	/// <summary>
	/// Posts the shared RequestPacket as it stands and reports only the result code.
	/// </summary>
	public static IEnumerator GuildRoomRentalSectionOpen( GuildRoomSectionType type, Action<ServerApiResult>dst ) { // 設備の値段取得
		return Post( NetworkDefine.Content.GuildRoom.SectionOpen, RequestPacket,
			delegate(GuildRoomRentalSectionOpenResponsePacket packet) { dst(packet.result); }, ResponsePacketFactory<GuildRoomRentalSectionOpenResponsePacket.Factory> );
	}
	/// <summary>
	/// Returns only the result code of the layout-start response.
	/// </summary>
	public static IEnumerator GuildRoomHouseLayoutStart(GuildRoomFurnitureSlotDefine.RoomCategory room, Action<ServerApiResult>dst) { // 家具観葉開始
		GuildRoomCategory category = (GuildRoomCategory)room;
		return Post(NetworkDefine.Content.GuildRoom.HouseLayoutStart, RequestPacket,
			delegate (GuildRoomHouseLayoutStartResponsePacket packet) { dst(packet.result); }, ResponsePacketFactory<GuildRoomHouseLayoutStartResponsePacket.Factory>);
	}
	/// <summary>
	/// Posts to HouseSlotOpen and reduces the response to its result code.
	/// </summary>
	public static IEnumerator GuildRoomHouseSlotOpen( Action<ServerApiResult>dst ) { // 部屋を解放する
		return Post( NetworkDefine.Content.GuildRoom.HouseSlotOpen, RequestPacket,
			delegate(GuildRoomHouseSlotOpenResponsePacket packet) { dst(packet.result); }, ResponsePacketFactory<GuildRoomHouseSlotOpenResponsePacket.Factory> );
	}
	/// <summary>
	/// This endpoint is nested under Farm (Farm.TimeItemCommand), while the house boost below uses
	/// the sibling HouseCreateTimeItem; both report only the result code.
	/// </summary>
	public static IEnumerator GuildHarvestTimeItem( Action<ServerApiResult>dst ) { //ギルドルーム収穫時間短縮
		return Post( NetworkDefine.Content.GuildRoom.Farm.TimeItemCommand, RequestPacket,
			delegate(GuildRoomFarmTimeItemResponsePacket packet) { dst(packet.result); }, ResponsePacketFactory<GuildRoomFarmTimeItemResponsePacket.Factory> );
	}
	public static IEnumerator GuildRoomHouseTimeItem( Action<ServerApiResult>dst ) { // 部屋作成ソーシャルブースト
		return Post( NetworkDefine.Content.GuildRoom.HouseCreateTimeItem, RequestPacket,
			delegate (GuildRoomHouseTimeItemResponsePacket packet) { dst(packet.result); }, ResponsePacketFactory<GuildRoomHouseTimeItemResponsePacket.Factory>);
	}

	/// <summary>
	/// Gives dst the whole farm-facility packet.
	/// </summary>
	public static IEnumerator GuildRoomFarmSingleGet( Action<GuildRoomFarmSingleGetResponsePacket>dst ) { // ギルドルーム農場設備情報取得
		return Get( NetworkDefine.Content.GuildRoom.FarmSingleGet, RequestPacket, 
			delegate(GuildRoomFarmSingleGetResponsePacket packet) { dst(packet); }, ResponsePacketFactory<GuildRoomFarmSingleGetResponsePacket.Factory> );
	}

	/// <summary>
	/// Posts to FarmHarvestClear; dst sees just the result code.
	/// </summary>
	public static IEnumerator GuildHarvestClear(Action<ServerApiResult> dst) { //ギルドルーム収穫クリア
		return Post(NetworkDefine.Content.GuildRoom.FarmHarvestClear, RequestPacket,
			delegate(GuildRoomFarmHarvestClearResponsePacket packet) { dst(packet.result); }, ResponsePacketFactory<GuildRoomFarmHarvestClearResponsePacket.Factory>);
	}

	/// <summary>
	/// These three event reads sit in the guild room region but call DecoBattle endpoints; each
	/// passes its parsed response object straight through.
	/// </summary>
	public static IEnumerator Event201509GetScore(Action<Event201509GetScoreResponse> dst)
	{
		return Get(NetworkDefine.Content.DecoBattle.GET_SCORE, RequestPacket,
			delegate (Event201509GetScoreResponse obj) { dst(obj); }, ResponsePacketFactory<Event201509GetScoreResponse.Factory>);
	}

	public static IEnumerator Event201509GetResult(Action<Event201509GetResultResponse> dst)
	{
		return Get(NetworkDefine.Content.DecoBattle.GET_RESULT, RequestPacket,
			delegate (Event201509GetResultResponse obj) { dst(obj); }, ResponsePacketFactory<Event201509GetResultResponse.Factory>);
	}

	public static IEnumerator Event201509GetRewardIcon(Action<Event201509GetRewardIconResponse> dst)
	{
		return Get(NetworkDefine.Content.DecoBattle.GET_REWARD_ICON, RequestPacket,
			delegate (Event201509GetRewardIconResponse obj) { dst(obj); }, ResponsePacketFactory<Event201509GetRewardIconResponse.Factory>);
	}

	#endregion
	#region PushNotification

	/// <summary>
	/// Each push-notification wrapper is a Get that sends the shared RequestPacket and forwards the
	/// full response packet, leaving interpretation to the caller.
	/// </summary>
	public static IEnumerator PushNotificationSetup(Action<PushNotificationSetupResponsePacket> dst) // 初期化処理
	{
		return Get(NetworkDefine.Content.PushNotification.Setup, RequestPacket,
			delegate (PushNotificationSetupResponsePacket response) { dst(response); }, ResponsePacketFactory<PushNotificationSetupResponsePacket.Factory>);
	}

	// メッセージ通知
	public static IEnumerator PushNotificationMessage(Action<PushNotificationMessageResponsePacket> dst)
	{
		return Get(NetworkDefine.Content.PushNotification.Message, RequestPacket,
			delegate (PushNotificationMessageResponsePacket response) { dst(response); }, ResponsePacketFactory<PushNotificationMessageResponsePacket.Factory>);
	}

	// ギルドメッセージ通知
	public static IEnumerator PushNotificationGuildMessage(Action<PushNotificationGuildMessageResponsePacket> dst)
	{
		return Get(NetworkDefine.Content.PushNotification.GuildMessage, RequestPacket,
			delegate (PushNotificationGuildMessageResponsePacket response) { dst(response); }, ResponsePacketFactory<PushNotificationGuildMessageResponsePacket.Factory>);
	}

	// テストモード
	public static IEnumerator PushNotificationMode(Action<PushNotificationModeResponsePacket> dst)
	{
		return Get(NetworkDefine.Content.PushNotification.GetMode, RequestPacket,
			delegate (PushNotificationModeResponsePacket response) { dst(response); }, ResponsePacketFactory<PushNotificationModeResponsePacket.Factory>);
	}
	#endregion
	#region my room
	/// <summary>
	/// Request is called with null as the packet, so no call in the my room region reads the shared
	/// RequestPacket. The lambda forwards both the Result and the Info fields as two arguments.
	/// </summary>
	public static IEnumerator MyRoomGetBaseInfo(Action<ServerApiResult, MyRoomBaseInfo> dst)
	{
		return Request(NetworkDefine.Content.MyRoom.GET_BASE_INFO,
			null,
			(MyRoomGetBaseInfoResponsePacket obj) => dst(obj.Result, obj.Info),
			ResponsePacketFactory<MyRoomGetBaseInfoResponsePacket.Factory>);
	}

	// ルームを開放する
	public static IEnumerator MyRoomOpenRoom(Action<ServerApiResult> dst)
	{
		// Reports only Result; the callback gets no room data back.
		return Request(NetworkDefine.Content.MyRoom.OPEN_ROOM,
			null,
			(MyRoomOpenRoomResponsePacket obj) => dst(obj.Result),
			ResponsePacketFactory<MyRoomOpenRoomResponsePacket.Factory>);
	}

	// ルームに配置可能なタイプを取得する
	public static IEnumerator MyRoomGetSelectableType(Action<ServerApiResult, int[]> dst)
	{
		// TypeIds arrive as a plain int array alongside the result.
		return Request(NetworkDefine.Content.MyRoom.GET_SELECTABLE_TYPE,
			null,
			(MyRoomGetSelectableTypeResponsePacket obj) => dst(obj.Result, obj.TypeIds),
			ResponsePacketFactory<MyRoomGetSelectableTypeResponsePacket.Factory>);
	}

	// ルームのタイプを変更する
	public static IEnumerator MyRoomChangeType(Action<ServerApiResult> dst)
	{
		return Request(NetworkDefine.Content.MyRoom.CHANGE_TYPE,
			null,
			(MyRoomChangeTypeResponsePacket obj) => dst(obj.Result),
			ResponsePacketFactory<MyRoomChangeTypeResponsePacket.Factory>);
	}

	// 記録してあるレイアウト情報を取得する
	public static IEnumerator MyRoomGetLayoutInfo(Action<ServerApiResult, MyRoomLayoutInfo[]> dst)
	{
		// Infos is handed over as an array of stored layouts together with the result.
		return Request(NetworkDefine.Content.MyRoom.GET_LAYOUT_INFO,
			null,
			(MyRoomGetLayoutInfoResponsePacket obj) => dst(obj.Result, obj.Infos),
			ResponsePacketFactory<MyRoomGetLayoutInfoResponsePacket.Factory>);
	}

	// レイアウトを変更する
	public static IEnumerator MyRoomChangeLayout(Action<ServerApiResult> dst)
	{
		return Request(NetworkDefine.Content.MyRoom.CHANGE_LAYOUT,
			null,
			(MyRoomChangeLayoutResponsePacket obj) => dst(obj.Result),
			ResponsePacketFactory<MyRoomChangeLayoutResponsePacket.Factory>);
	}

	// レイアウト編集を終了する
	public static IEnumerator MyRoomFinishLayoutChange(Action<ServerApiResult> dst)
	{
		return Request(NetworkDefine.Content.MyRoom.FINISH_LAYOUT_CHANGE,
			null,
			(MyRoomFinishLayoutChangeResponsePacket obj) => dst(obj.Result),
			ResponsePacketFactory<MyRoomFinishLayoutChangeResponsePacket.Factory>);
	}

	// 家具収納を取得する
	public static IEnumerator MyRoomGetHouseGarage(Action<MyRoomGetHouseGarageResponsePacket> dst)
	{
		// The garage, purchase and sell wrappers pass the whole response packet instead of
		// splitting out Result.
		return Request(NetworkDefine.Content.MyRoom.GET_HOUSE_GARAGE,
			null,
			(MyRoomGetHouseGarageResponsePacket packet) => dst(packet),
			ResponsePacketFactory<MyRoomGetHouseGarageResponsePacket.Factory>);
	}

	// ルーム家具を購入
	public static IEnumerator MyRoomPurchaseFurniture(Action<MyRoomPurchaseFurniureResponsePacket> dst)
	{
		return Request(NetworkDefine.Content.MyRoom.PURCHASE_FURNITURE,
			null,
			(MyRoomPurchaseFurniureResponsePacket packet) => dst(packet),
			ResponsePacketFactory<MyRoomPurchaseFurniureResponsePacket.Factory>);
	}

	// ルーム家具を売却
	public static IEnumerator MyRoomSellFurnitureGarage(Action<MyRoomSellFurniureResponsePacket> dst)
	{
		return Request(NetworkDefine.Content.MyRoom.SELL_FURNITURE,
			null,
			(MyRoomSellFurniureResponsePacket packet) => dst(packet),
			ResponsePacketFactory<MyRoomSellFurniureResponsePacket.Factory>);
	}

	// 外部公開状態を変更する
	public static IEnumerator MyRoomChangeOpenStatus(Action<ServerApiResult> dst)
	{
		return Request(NetworkDefine.Content.MyRoom.PURCHASE_FURNITURE,
			null,
			(MyRoomChangeOpenStatusResponsePacket obj) => dst(obj.Result),
			ResponsePacketFactory<MyRoomChangeOpenStatusResponsePacket.Factory>);
	}

	// マイルームに入場可能か確認する
	public static IEnumerator MyRoomCheckEnter(Action<ServerApiResult> dst)
	{
		// The entry check is expressed solely through the Result passed to dst.
		return Request(NetworkDefine.Content.MyRoom.CHECK_ENTER,
			null,
			(MyRoomCheckEnterResponsePacket obj) => dst(obj.Result),
			ResponsePacketFactory<MyRoomCheckEnterResponsePacket.Factory>);
	}

	// フレンドリストを取得する
	public static IEnumerator MyRomeGetFriends(Action<ServerApiResult, MyRoomFriendInfo[]> dst)
	{
		// フレンドリストを取得
		return Request(NetworkDefine.Content.MyRoom.GET_FRIENDS,
			null,
			(MyRoomGetFriendResponsePacket obj) => dst(obj.Result, obj.Infos),
			ResponsePacketFactory<MyRoomGetFriendResponsePacket.Factory>);
	}

	// 入場可能なフレンドリストを取得する
	public static IEnumerator MyRomeGetEnableRooms(Action<ServerApiResult, MyRoomFriendInfo[]> dst)
	{
		// 入場可能なフレンドリストを取得
		return Request(NetworkDefine.Content.MyRoom.GET_ENABLE_ROOMS,
			null,
			(MyRoomGetEnableRoomsResponsePacket obj) => dst( obj.Result, obj.Infos ),
			ResponsePacketFactory<MyRoomGetEnableRoomsResponsePacket.Factory>);
	}

	// フレンドを登録する
	public static IEnumerator MyRoomAddFriend(Action<ServerApiResult> dst)
	{
		// ADD_FRIEND and REMOVE_FRIEND differ from the ADD_FRIENDS and REMOVE_FRIENDS endpoints
		// used by the character-specific pair below; each wrapper forwards just Result.
		return Request(NetworkDefine.Content.MyRoom.ADD_FRIEND,
			null,
			(MyRoomAddFriendResponsePacket obj) => dst(obj.Result),
			ResponsePacketFactory<MyRoomAddFriendResponsePacket.Factory>);
	}

	// フレンドを削除する
	public static IEnumerator MyRoomRemoveFriends(Action<ServerApiResult> dst)
	{
		return Request(NetworkDefine.Content.MyRoom.REMOVE_FRIEND,
			null,
			(MyRoomRemoveFriendResponsePacket obj) => dst(obj.Result),
			ResponsePacketFactory<MyRoomRemoveFriendResponsePacket.Factory>);
	}

	// フレンド(キャラクター指定)を登録する
	public static IEnumerator MyRoomAddFriendCharacter(Action<ServerApiResult> dst)
	{
		return Request(NetworkDefine.Content.MyRoom.ADD_FRIENDS,
			null,
			(MyRoomAddFriendsResponsePacket obj) => dst(obj.Result),
			ResponsePacketFactory<MyRoomAddFriendsResponsePacket.Factory>);
	}

	// フレンド(キャラクター指定)を削除する
	public static IEnumerator MyRomeRemoveFriendCharacter(Action<ServerApiResult> dst)
	{
		return Request(NetworkDefine.Content.MyRoom.REMOVE_FRIENDS,
			null,
			(MyRoomRemoveFriendsResponsePacket obj) => dst(obj.Result),
			ResponsePacketFactory<MyRoomRemoveFriendsResponsePacket.Factory>);
	}

	// マイルームに収容可能数を登録する
	public static IEnumerator MyRoomRegistCapacity(Action<ServerApiResult> dst)
	{
		// Capacity registration reports only Result.
		return Request(NetworkDefine.Content.MyRoom.REGIST_CAPACITY,
			null,
			(MyRoomRegistCapacityResponsePacket obj) => dst(obj.Result),
			ResponsePacketFactory<MyRoomRegistCapacityResponsePacket.Factory>);
	}

	// 増加分のマイルーム家具収納ボックスを付与する
	public static IEnumerator MyRoomDeliveryItem(Action<ServerApiResult> dst)
	{
		return Request(NetworkDefine.Content.MyRoom.DELIVERY_ITEM,
			null,
			(MyRoomDeliveryItemResponsePacket obj) => dst(obj.Result),
			ResponsePacketFactory<MyRoomDeliveryItemResponsePacket.Factory>);
	}

	// 家具作成を開始する
	public static IEnumerator MyRoomStartCreate(Action<ServerApiResult> dst)
	{
		// Starting a craft and receiving its item are separate calls to START_CREATE and
		// RECEIVE_CREATE_ITEM; each returns only Result.
		return Request(NetworkDefine.Content.MyRoom.START_CREATE,
			null,
			(MyRoomStartCreateResponsePacket obj) => dst(obj.Result),
			ResponsePacketFactory<MyRoomStartCreateResponsePacket.Factory>);
	}

	// 家具作成_アイテムを受取る
	public static IEnumerator MyRoomReceiveCreateItem(Action<ServerApiResult> dst)
	{
		return Request(NetworkDefine.Content.MyRoom.RECEIVE_CREATE_ITEM,
			null,
			(MyRoomReceiveCreateItemResponsePacket obj) => dst(obj.Result),
			ResponsePacketFactory<MyRoomReceiveCreateItemResponsePacket.Factory>);
	}
	#endregion
	/// <summary>
	/// Because this is an iterator, neither fetch nor dst runs until the caller drives it, for
	/// example with yield or StartCoroutine. Counts from the bag list and the garage list are
	/// summed into one dictionary keyed by item number.
	/// </summary>
	public static IEnumerator GetInventoryItemListStart( bool exclude_lock_item, Action<CompactDictionary<int,int>>dst ) { // 所持アイテム(コインを除く全アイテム)
		// result is local to this call and captured by both callbacks, so the bag and garage
		// totals land in the same map.
		var result = new CompactDictionary<int,int>();
		// Calls another overload that takes only a callback. When run as a Unity coroutine, yield
		// return on that enumerator waits for it to finish before the garage fetch starts.
		yield return GetInventoryItemListStart( delegate(InventoryListResponsePacket obj) {
			// An entry is skipped only when exclude_lock_item is true and the entry is locked;
			// with the flag false, locked items are counted too.
			foreach (var it in obj.inBag)if ( !( exclude_lock_item && it.locked ) ) {
				int q;
				// The count is added to q, the total read back for this item number, so repeated
				// entries accumulate. Starting from q = 0 for an unseen number, entries of 3 and 2
				// for item 5 leave result[5] = 5.
				GenericDictionaryExtention.TryGetValue( result, it.itemNo, out q );
				result[it.itemNo] = q + it.itemCount;
			}
		} );
		// The garage listing runs after the bag listing and adds to the same totals, so item 5
		// with 5 from the bag and 4 in the garage ends at 9.
		yield return ListupGarageStart( delegate(InventoryListResponsePacket.Bag[] obj, int num) {
			foreach (var it in obj) if ( !( exclude_lock_item && it.locked ) ) {
				int q;
				GenericDictionaryExtention.TryGetValue( result, it.itemNo, out q );
				result[it.itemNo] = q + it.itemCount;
			}
		} );
		// dst runs once, after both yields complete, with the merged dictionary; a source whose
		// callback is never invoked adds nothing to result.
		dst(result);
	}
}
