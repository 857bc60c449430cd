/*
 * Wraps server API calls in static helpers grouped by feature: auctions, mob fields, job change,
 * status, skills, tutorial, player data, PvP rooms and technical-battle rankings. Each method
 * passes a ServerApi identifier, a boolean flag and the request arguments to
 * NetManager.inst.RequestAPIAndReturnPacket. It also hands over a lambda that picks fields out of
 * the response packet and forwards them to the caller's callback. No state is kept here, and the
 * result reaches the caller only through that callback. Many overloads send the same API with
 * different argument shapes, such as a single uid or an array, with or without a filter.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public partial class CommonApi : CommonUtil
{
	#region オークションに関するAPI

	/// <summary>
	/// オークション出品
	/// </summary>
	/// <param name="kindType">種類</param>
	/// <param name="uid">UID</param>
	/// <param name="input_count">出品数</param>
	/// <param name="bid_minimum">最低入札額</param>
	/// <param name="callBack"></param>
	public static void AuctionUploadAPI(int kindType, long uid
		, int input_count, long bid_minimum, System.Action<ServerApiResult> callBack)
	{
		// 出品
		NetManager.inst.RequestAPIAndReturnPacket((obj) =>
		{
			// Only the result code is forwarded. The four request arguments go out in the same
			// order as the parameters: kind, uid, count, minimum bid.
			callBack(obj.result);
		}, ServerApi.AuctionUpload, true, kindType, uid, input_count, bid_minimum);
	}

	/// <summary>
	/// オークション出品取り消し
	/// </summary>
	/// <param name="auctionUid"></param>
	/// <param name="callBack"></param>
	public static void AuctionDownloadFromServer(long auctionUid, System.Action<ServerApiResult> callBack)
	{
		// Sends the auction uid as the only argument. The caller learns only the result code.
		NetManager.inst.RequestAPIAndReturnPacket((obj) =>
		{
			callBack(obj.result);
		}, ServerApi.AuctionDownload, true, auctionUid);
	}

	/// <summary>
	/// オークション落札
	/// </summary>
	/// <param name="auctionUid"></param>
	/// <param name="callBack"></param>
	public static void AuctionAttackDownloadFromServer(long auctionUid, System.Action<ServerApiResult, int> callBack)
	{
		// Issues the same ServerApi.AuctionDownload request with the same single argument as
		// AuctionDownloadFromServer. The only difference is in what the callback reads from the
		// response.
		NetManager.inst.RequestAPIAndReturnPacket((obj) =>
		{
			// Besides the result code, the money gained from this request is read from the
			// response packet and handed to the caller as an int.
			callBack(obj.result, obj.gain_money);
		}, ServerApi.AuctionDownload, true, auctionUid);
	}

	/// <summary>
	/// 出品中一覧
	/// </summary>
	/// <param name="uidS">出品アイテム固有値リスト 0=すべても取得</param>
	/// <param name="callBack"></param>
	public static void AuctionUploadListFromServer(long[] uidS, System.Action<AuctionDisplayInfo[]> callBack)
	{
		// The array is cast to Object so it travels as one request argument. By the parameter's
		// documented convention, an entry of 0 asks for all listings.
		NetManager.inst.RequestAPIAndReturnPacket((obj) =>
		{
			callBack(obj.infoS);
		}, ServerApi.AuctionUploadList, true, (Object)uidS);
	}

	/// <summary>
	/// 出品中一覧
	/// </summary>
	/// <param name="uid">出品アイテム固有値リスト 0=すべても取得</param>
	/// <param name="callBack"></param>
	public static void AuctionUploadListFromServer(long uid, System.Action<AuctionDisplayInfo[]> callBack)
	{
		// Same request as the array overload, but with a single uid argument. The documented
		// convention is 0 for all listings.
		NetManager.inst.RequestAPIAndReturnPacket((obj) =>
		{
			callBack(obj.infoS);
		}, ServerApi.AuctionUploadList, true, uid);
	}

	/// <summary>
	/// 落札中一覧
	/// </summary>
	/// <param name="uidS">落札アイテム固有値リスト 0=すべても取得</param>
	/// <param name="callBack"></param>
	public static void AuctionAttackListFromServer(long[] uidS, System.Action<AuctionDisplayInfo[], bool> callBack)
	{
		// The callback also receives exist_repeat from the response alongside the listing array.
		// Callers of every AuctionAttackList overload get this pair.
		NetManager.inst.RequestAPIAndReturnPacket((obj) =>
		{
			callBack(obj.infoS, obj.exist_repeat);
		}, ServerApi.AuctionAttackList, true, (Object)uidS);
	}

	/// <summary>
	/// 落札中一覧
	/// </summary>
	/// <param name="uid">落札アイテム固有値リスト 0=すべても取得</param>
	/// <param name="callBack"></param>
	public static void AuctionAttackListFromServer(long uid, System.Action<AuctionDisplayInfo[], bool> callBack)
	{
		NetManager.inst.RequestAPIAndReturnPacket((obj) =>
		{
			callBack(obj.infoS, obj.exist_repeat);
		}, ServerApi.AuctionAttackList, true, uid);
	}

	/// <summary>
	/// 落札中一覧
	/// </summary>
	/// <param name="uidS">落札アイテム固有値リスト 0=すべても取得</param>
	/// <param name="filter_target">フィルター</param>
	/// <param name="callBack"></param>
	public static void AuctionAttackListFromServer(long[] uidS, AuctionFilterTarget filter_target, System.Action<AuctionDisplayInfo[], bool> callBack)
	{
		// The filter overloads append filter_target after the uid argument. The argument order is
		// therefore id first, filter second, for both the array and the single-uid forms.
		NetManager.inst.RequestAPIAndReturnPacket((obj) =>
		{
			callBack(obj.infoS, obj.exist_repeat);
		}, ServerApi.AuctionAttackList, true, (Object)uidS, filter_target);
	}

	/// <summary>
	/// 落札中一覧
	/// </summary>
	/// <param name="uid">落札アイテム固有値リスト 0=すべても取得</param>
	/// <param name="filter_target">フィルター</param>
	/// <param name="callBack"></param>
	public static void AuctionAttackListFromServer(long uid, AuctionFilterTarget filter_target, System.Action<AuctionDisplayInfo[], bool> callBack)
	{
		NetManager.inst.RequestAPIAndReturnPacket((obj) =>
		{
			callBack(obj.infoS, obj.exist_repeat);
		}, ServerApi.AuctionAttackList, true, uid, filter_target);
	}

	/// <summary>
	/// オークション入札
	/// </summary>
	/// <param name="auctionUidS">落札アイテムリスト</param>
	/// <param name="callBack"></param>
	public static void AuctionBidListFromServer(long[] auctionUidS, System.Action<AuctionBidInfo[], bool> callBack)
	{
		// Bid-list requests mirror the attack-list overloads: an array cast to Object or a single
		// uid, an optional trailing filter, and a callback with infoS plus exist_repeat.
		NetManager.inst.RequestAPIAndReturnPacket((obj) =>
		{
			callBack(obj.infoS, obj.exist_repeat);
		}, ServerApi.AuctionBidList, true, (Object)auctionUidS);
	}

	/// <summary>
	/// オークション入札
	/// </summary>
	/// <param name="auctionUid">落札アイテムリスト</param>
	/// <param name="callBack"></param>
	public static void AuctionBidListFromServer(long auctionUid, System.Action<AuctionBidInfo[], bool> callBack)
	{
		NetManager.inst.RequestAPIAndReturnPacket((obj) =>
		{
			callBack(obj.infoS, obj.exist_repeat);
		}, ServerApi.AuctionBidList, true, auctionUid);
	}

	/// <summary>
	/// オークション入札
	/// </summary>
	/// <param name="auctionUidS">落札アイテムリスト</param>
	/// <param name="filter_target">フィルター</param>
	/// <param name="callBack"></param>
	public static void AuctionBidListFromServer(long[] auctionUidS, AuctionFilterTarget filter_target, System.Action<AuctionBidInfo[], bool> callBack)
	{
		// The array is cast to Object and followed by filter_target, matching the order used by
		// the attack-list filter overload.
		NetManager.inst.RequestAPIAndReturnPacket((obj) =>
		{
			callBack(obj.infoS, obj.exist_repeat);
		}, ServerApi.AuctionBidList, true, (Object)auctionUidS, filter_target);
	}

	/// <summary>
	/// オークション入札
	/// </summary>
	/// <param name="auctionUid">落札アイテムリスト</param>
	/// <param name="filter_target">フィルター</param>
	/// <param name="callBack"></param>
	public static void AuctionBidListFromServer(long auctionUid, AuctionFilterTarget filter_target, System.Action<AuctionBidInfo[], bool> callBack)
	{
		NetManager.inst.RequestAPIAndReturnPacket((obj) =>
		{
			callBack(obj.infoS, obj.exist_repeat);
		}, ServerApi.AuctionBidList, true, auctionUid, filter_target);
	}

	/// <summary>
	/// オークション入札
	/// </summary>
	/// <param name="auctionUid">オークションの固有値</param>
	/// <param name="callBack"></param>
	public static void AuctionBidFromServer(long auctionUid, System.Action<AuctionBidInfo?> callBack)
	{
		// Reuses the AuctionBidList request with a single uid but reduces the answer to at most
		// one entry.
		NetManager.inst.RequestAPIAndReturnPacket((obj) =>
		{
			// Only the first element is passed on and any further entries are ignored. An empty
			// infoS array yields null, so callers must handle a missing bid, for example when the
			// auction has no bid info.
			callBack(obj.infoS.Length > 0 ? (AuctionBidInfo?)obj.infoS[0] : null);
		}, ServerApi.AuctionBidList, true, auctionUid);
	}

	#endregion

	#region データのコマンド系API

	/// <summary>
	/// 死亡地点へ戻る
	/// </summary>
	public static void MobfieldDekReturn(System.Action<ServerApiResult> callBack)
	{
		// Takes no request arguments; the server decides the return point, and the caller gets
		// only the result code.
		NetManager.inst.RequestAPIAndReturnPacket((obj) =>
		{
			callBack(obj.result);
		}, ServerApi.MobfieldDeadReturn, true);
	}

	#endregion

	#region モブフィールド情報用API

	/// <summary>
	/// フィールド情報を取得
	/// </summary>
	/// <param name="callBack">取得結果コールバック</param>
	public static void MobFieldInfoFromServer(System.Action<MobfieldInfo[]> callBack)
	{
		// Sends no arguments and passes the whole field-info array through unchanged.
		NetManager.inst.RequestAPIAndReturnPacket((obj) =>
		{
			// フィールド情報を作成し、返す。
			callBack(obj.infoS);
		}, ServerApi.MobfieldInfo, true);
	}

	#endregion

	#region 暫定デバッグログAPI

	#endregion

	#region 転職API

	/// <summary>
	/// 上級職昇格
	/// </summary>
	/// <param name="newClass"></param>
	/// <param name="callBack"></param>
	public static void RequestJobChange(int newClass, System.Action<ServerApiResult, int> callBack)
	{
		// 転職要求
		NetManager.inst.RequestAPIAndReturnPacket((obj) =>
		{
			// The new class id is the only argument. The callback receives the result code and the
			// packet's takeOff value as an int.
			callBack(obj.result, obj.takeOff);
		}, ServerApi.ChangeJob, true, newClass);
	}

	#endregion

	#region ステータスに関するAPI

	/// <summary>
	/// ステータス計算
	/// </summary>
	/// <param name="status"></param>
	/// <param name="callBack"></param>
	public static void CalcStatus(CharacterStatus status, System.Action<StatusApplyResponsepPacket.Result, ChrStatResponsePacket> callBack)
	{
		// Unlike most calls here, the flag argument is false. The eight stat fields are sent in a
		// fixed order: race type, class bits, pow, vit, agi, int_, dex and luk. Any change to that
		// order changes what the server receives.
		NetManager.inst.RequestAPIAndReturnPacket((obj) =>
		{
			// The callback gets the StatusApplyResponsepPacket.Result code and the returned
			// ChrStatResponsePacket. The caller applies any new stats itself.
			callBack(obj.result, obj.status);
		}, ServerApi.CalcStat, false,
		status.CurrentChrStat.race_type,
		status.CurrentChrStat.chr_classbit,
		status.CurrentChrStat.pow,
		status.CurrentChrStat.vit,
		status.CurrentChrStat.agi,
		status.CurrentChrStat.int_,
		status.CurrentChrStat.dex,
		status.CurrentChrStat.luk);
	}

	#endregion

	#region 習得スキル情報用API

	/// <summary>
	/// 特定職業の習得済みスキルを取得
	/// </summary>
	/// <param name="callback">取得結果コールバック</param>
	public static void LearningSkillFromServer(int for_job, System.Action<int[]> callback)
	{
		// The four LearningSkill* loaders all send ServerApi.LerningSkillLoad with for_job as the
		// only argument. They differ only in which response fields reach the callback: ids only,
		// ids plus slot data, full info, or full info plus slot data.
		NetManager.inst.RequestAPIAndReturnPacket((obj) =>
		{
			// スキルIDリストを返却
			callback(obj.skillitem_noS);
		}, ServerApi.LerningSkillLoad, true,
			for_job);
	}
	/// <summary>
	/// 特定職業の習得済みスキルとスロットにセットしているスキルを取得
	/// </summary>
	/// <param name="callback">取得結果コールバック</param>
	public static void LearningSkillWithSlotDataFromServer(int for_job, System.Action<int[], int[], int[]> callback)
	{
		// The three arrays are forwarded in this order: learned skill numbers, slot skill numbers,
		// reincarnation bonus skill numbers. The callback's three int[] parameters must be read in
		// that order.
		NetManager.inst.RequestAPIAndReturnPacket((obj) =>
		{
			// スキルIDリストを返却
			callback(obj.skillitem_noS, obj.slot_skillitem_noS, obj.reincarnation_bonus_skillitem_noS);
		}, ServerApi.LerningSkillLoad, true,
			for_job);
	}
	/// <summary>
	/// 特定職業の習得済みスキルの情報を取得
	/// </summary>
	/// <param name="callback">取得結果コールバック</param>
	public static void LearningSkillInfoFromServer(int for_job, System.Action<LerningSkillLoadResponsePacket.LerningSkillInfo[]> callback)
	{
		// Forwards the detailed LerningSkillInfo array instead of the plain id list used by
		// LearningSkillFromServer.
		NetManager.inst.RequestAPIAndReturnPacket((obj) =>
		{
			// スキルリストを返却
			callback(obj.infoS);
		}, ServerApi.LerningSkillLoad, true,
			for_job);
	}
	
	/// <summary>
	/// 特定職業の習得済みスキルの情報とスロットにセットしているスキルを取得
	/// </summary>
	/// <param name="callback">取得結果コールバック</param>
	public static void LearningSkillInfoWithSlotDataFromServer(int for_job, System.Action<LerningSkillLoadResponsePacket.LerningSkillInfo[], int[], int[]> callback)
	{
		NetManager.inst.RequestAPIAndReturnPacket((obj) =>
		{
			// スキルリストを返却
			callback(obj.infoS, obj.slot_skillitem_noS, obj.reincarnation_bonus_skillitem_noS);
		}, ServerApi.LerningSkillLoad, true,
			for_job);
	}

	#endregion

	/// <summary>
	/// スキルリセット
	/// </summary>
	public static void LearningSkillResetFromServer(System.Action<ServerApiResult> callback)
	{
		// Sends no arguments, so the reset scope is chosen by the server. Only the result code
		// comes back.
		NetManager.inst.RequestAPIAndReturnPacket((obj) =>
		{
			// コールバックにREsultの施策を返却
			callback(obj.result);
		}, ServerApi.LerningSkillReset, true);
	}

	/// <summary>
	/// スキルを習得する要求
	/// </summary>
	/// <param name="callback"></param>
	public static void LearningSkillLernFromServer(int category_id, int skilltree_id, System.Action<ServerApiResult> callback)
	{
		// category_id goes first and skilltree_id second. RequestSkillEquip uses the same pair
		// order for ServerApi.LerningSkillUse.
		NetManager.inst.RequestAPIAndReturnPacket((obj) =>
		{
			// コールバックにREsultの施策を返却
			callback(obj.result);
		}, ServerApi.LerningSkillLern, true,
		category_id, skilltree_id);
	}

	/// <summary>
	/// 技の装備
	/// </summary>
	/// <param name="category_id"></param>
	/// <param name="skilltree_id"></param>
	/// <param name="callBack"></param>
	public static void RequestSkillEquip(int category_id, int skilltree_id, System.Action<ServerApiResult> callBack)
	{
		// Same argument pair as the learn request, but sent to the use endpoint. Only the result
		// code is returned.
		NetManager.inst.RequestAPIAndReturnPacket((obj) =>
		{
			callBack(obj.result);
		}, ServerApi.LerningSkillUse, true, category_id, skilltree_id);
	}

	#region チュートリアルで使うAPI

	/// <summary>
	/// 今回のチュートリアルプレイ情報を送信
	/// </summary>
	/// <param name="callback">呼び出し終了通知</param>
	public static void BattleResultToTutorial(System.Action<ServerApiResult> callback)
	{
		NetManager.inst.RequestAPIAndReturnPacket((obj) =>
		{
			// Reads UserDataManager.battleResult and ADInfo.movie_complete_dic at the moment of
			// the call, so both must already hold this play's data before this method runs.
			callback(obj.result);
		}, ServerApi.I_Killed_Enemys, true, UserDataManager.battleResult, ADInfo.movie_complete_dic);
	}

	#endregion

	#region プレイヤー関連API

	/// <summary>
	/// プレイヤーの名前を変更
	/// </summary>
	/// <param name="callback"></param>
	public static void ChangeName(System.Action<ServerApiResult> callback, string newName)
	{
		// The callback comes first in the parameter list and the new name second. The name is sent
		// as the only request argument.
		NetManager.inst.RequestAPIAndReturnPacket((obj) =>
		{
			// コールバックにREsultの施策を返却
			callback(obj.result);
		}, ServerApi.ChangeName, true,
			newName);
	}

	/// <summary>
	/// チュートリアルの進行状態を又は現在教えているタイミングを更新する
	/// </summary>
	public static void UpdateInfoStatus(System.Action<ServerApiResult> callback, CharacterStatus status)
	{
		// Sent with the flag set to false. The status object's tutorial step, info text index and
		// active dashboard value are read when called and sent in that order.
		NetManager.inst.RequestAPIAndReturnPacket((obj) =>
		{
			// コールバックにResultの施策を返却
			callback(obj.result);
		}, ServerApi.InfoStat, false,
		status.currentTutorialStep,
		status.currentInfoTextIndex,
		status.currentActiveDashBoard);
	}

	#endregion

	#region 対人戦に使うAPI

	/// <summary>
	/// ルーム作成
	/// </summary> 
	public static void PvpMakeRoom(_E_MOB_FIELD_MAP accessKey, System.Action<ServerApiResult> callBack)
	{
		// The map enum is sent as its int value. This overload reports only the result code.
		NetManager.inst.RequestAPIAndReturnPacket((obj) =>
		{
			callBack(obj.result);
		}, ServerApi.Pvp_MakeRoom, true, (int)accessKey);
	}

	/// <summary>
	/// ルーム作成
	/// </summary>
	public static void PvpMakeRoom(_E_MOB_FIELD_MAP accessKey, System.Action<ServerApiResult, MapApiResult> callBack)
	{
		// Same request as the one-callback overload. This one also forwards result_as_mapapi, so
		// callers can tell map-side outcomes apart from the general result code.
		NetManager.inst.RequestAPIAndReturnPacket((obj) =>
		{
			callBack(obj.result, obj.result_as_mapapi);
		}, ServerApi.Pvp_MakeRoom, true, (int)accessKey);
	}

	/// <summary>
	/// ルーム一覧取得（初期）
	/// </summary>
	public static void PvpListRoom_init(_E_MOB_FIELD_MAP accessKey, string search_key, System.Action<long, PvpRoomInfo[]> callBack)
	{
		// The initial listing inserts an extra leading true before the map key and search key. The
		// later PvpListRoom overloads omit it, and the server tells the first request apart by
		// this argument shape.
		NetManager.inst.RequestAPIAndReturnPacket((obj) =>
		{
			callBack(obj.reserve_map_uid, obj.infoS);
		}, ServerApi.Pvp_ListRoom, true, true, (int)accessKey, search_key);
	}

	/// <summary>
	/// ルーム一覧取得
	/// </summary>
	public static void PvpListRoom(_E_MOB_FIELD_MAP accessKey, System.Action<long, PvpRoomInfo[]> callBack)
	{
		// Every room-list overload returns reserve_map_uid together with the room array, so
		// callers get both from any listing call.
		NetManager.inst.RequestAPIAndReturnPacket((obj) =>
		{
			callBack(obj.reserve_map_uid, obj.infoS);
		}, ServerApi.Pvp_ListRoom, true, (int)accessKey);
	}

	/// <summary>
	/// ルーム一覧取得
	/// </summary>
	public static void PvpListRoom(_E_MOB_FIELD_MAP accessKey, long previousRoomUid, System.Action<long, PvpRoomInfo[]> callBack)
	{
		// previousRoomUid follows the map key. Adding search_key in the next overload appends it
		// after previousRoomUid.
		NetManager.inst.RequestAPIAndReturnPacket((obj) =>
		{
			callBack(obj.reserve_map_uid, obj.infoS);
		}, ServerApi.Pvp_ListRoom, true, (int)accessKey, previousRoomUid);
	}

	/// <summary>
	/// ルーム一覧取得
	/// </summary>
	public static void PvpListRoom(_E_MOB_FIELD_MAP accessKey, long previousRoomUid, string search_key, System.Action<long, PvpRoomInfo[]> callBack)
	{
		NetManager.inst.RequestAPIAndReturnPacket((obj) =>
		{
			callBack(obj.reserve_map_uid, obj.infoS);
		}, ServerApi.Pvp_ListRoom, true, (int)accessKey, previousRoomUid, search_key);
	}

	/// <summary>
	/// 詳細情報一覧取得
	/// </summary>
	public static void PvpRoomDetail(long roomUid, System.Action<PvpRoomDetailInfo?> callBack)
	{
		// obj.info is forwarded as a nullable PvpRoomDetailInfo, so the callback must handle a
		// null detail.
		NetManager.inst.RequestAPIAndReturnPacket((obj) =>
		{
			callBack(obj.info);
		}, ServerApi.Pvp_RoomDetail, true, roomUid);
	}

	/// <summary>
	/// ルーム入室
	/// </summary>
	public static void PvpEntryRoom(long roomUid, string password, System.Action<PvpReserveResponsePacket> callBack)
	{
		// Room uid and password are sent in that order. The entire PvpReserveResponsePacket is
		// handed to the caller rather than selected fields.
		NetManager.inst.RequestAPIAndReturnPacket((obj) =>
		{
			callBack(obj);
		}, ServerApi.Pvp_EntryRoom, true, roomUid, password);
	}

	/// <summary>
	/// 戦闘開始
	/// </summary>
	public static void PvpStartRoom(System.Action<ServerApiResult> callBack)
	{
		// Start, player-detail and cancel send no arguments; they act on whatever room the server
		// associates with this player.
		NetManager.inst.RequestAPIAndReturnPacket((obj) =>
		{
			callBack(obj.result);
		}, ServerApi.Pvp_StartRoom, true);
	}

	/// <summary>
	/// プレイヤー情報一覧
	/// </summary>
	public static void PvpRoomPlayerDetail(System.Action<PvpRoomPalyerInfo[]> callBack)
	{
		NetManager.inst.RequestAPIAndReturnPacket((obj) =>
		{
			callBack(obj.infoS);
		}, ServerApi.Pvp_RoomPlayerDetail, true);
	}

	/// <summary>
	/// キャンセル
	/// </summary>
	public static void PvpCancel(System.Action<ServerApiResult> callBack)
	{
		NetManager.inst.RequestAPIAndReturnPacket((obj) =>
		{
			callBack(obj.result);
		}, ServerApi.Pvp_Cancel, true);
	}

	/// <summary>
	/// ランキング
	/// </summary>
	/// <param name="inspection_flag">検証値ならtrue</param>
	public static void PvpTotalRanking(System.Action<PvpTotalRanking[]> callBack, bool inspection_flag = false)
	{
		// inspection_flag is sent as the only argument. Its default of false gives the ordinary
		// ranking, and PvpTotalRankingInspection passes true.
		NetManager.inst.RequestAPIAndReturnPacket((obj) =>
		{
			callBack(obj.infoS);
		}, ServerApi.Pvp_TotalRanking, true, inspection_flag);
	}

	/// <param name="callBack"></param>
	public static void PvpTotalRankingInspection(System.Action<PvpTotalRanking[]> callBack)
	{
		// Delegates to PvpTotalRanking with inspection_flag true, so both send the same request
		// and differ only in that argument.
		PvpTotalRanking(callBack, true);
	}

	/// <summary>
	/// 自分の日製ランキング
	/// </summary>
	/// <param name="callBack"></param>
	public static void InspectionRankingBoardOrder(System.Action<InspectionRankingBoardOrderResponsePacket.RankingData[]> callBack)
	{
		NetManager.inst.RequestAPIAndReturnPacket((obj) =>
		{
			callBack(obj.rankingInfo);
		}, ServerApi.InspectionRankingBoardOrder, true);
	}

	/// <summary>
	/// 自分の日製ランキング
	/// </summary>
	/// <param name="callBack"></param>
	public static UnityEngine.Coroutine InspectionRankingBoardMyRank(System.Action<int, string, int> callBack)
	{
		// The only method here that returns the Coroutine from RequestAPIAndReturnPacket, so a
		// caller can yield on it. Rank, character name and inspection value are forwarded as three
		// separate callback arguments.
		return NetManager.inst.RequestAPIAndReturnPacket((obj) =>
		{
			callBack(obj.rank, obj.characterName, obj.inspection);
		}, ServerApi.InspectionRankingBoardMyRank, true);
	}

	/// <summary>
	/// ルーム作成
	/// </summary> 
	public static void TechBattleMakeRoom(_E_MOB_FIELD_MAP accessKey, System.Action<ServerApiResult> callBack)
	{
		// The technical-battle room calls mirror the PvP ones with TechnicalBattle_* endpoints.
		// The map key is cast to int and, for the init listing, a leading true is added.
		NetManager.inst.RequestAPIAndReturnPacket((obj) =>
		{
			callBack(obj.result);
		}, ServerApi.TechnicalBattle_MakeRoom, true, (int)accessKey);
	}

	/// <summary>
	/// ルーム一覧取得（初期）
	/// </summary>
	public static void TechBattleListRoom_init(_E_MOB_FIELD_MAP accessKey, string search_key, System.Action<long, PvpRoomInfo[]> callBack)
	{
		// As with PvpListRoom_init, the extra leading true marks the initial listing, followed by
		// the map key and search key.
		NetManager.inst.RequestAPIAndReturnPacket((obj) =>
		{
			callBack(obj.reserve_map_uid, obj.infoS);
		}, ServerApi.TechnicalBattle_ListRoom, true, true, (int)accessKey, search_key);
	}

	/// <summary>
	/// ルーム一覧取得
	/// </summary>
	public static void TechBattleListRoom(_E_MOB_FIELD_MAP accessKey, System.Action<long, PvpRoomInfo[]> callBack)
	{
		NetManager.inst.RequestAPIAndReturnPacket((obj) =>
		{
			callBack(obj.reserve_map_uid, obj.infoS);
		}, ServerApi.TechnicalBattle_ListRoom, true, (int)accessKey);
	}

	/// <summary>
	/// ルーム一覧取得
	/// </summary>
	public static void TechBattleListRoom(_E_MOB_FIELD_MAP accessKey, long previousRoomUid, System.Action<long, PvpRoomInfo[]> callBack)
	{
		NetManager.inst.RequestAPIAndReturnPacket((obj) =>
		{
			callBack(obj.reserve_map_uid, obj.infoS);
		}, ServerApi.TechnicalBattle_ListRoom, true, (int)accessKey, previousRoomUid);
	}

	/// <summary>
	/// ルーム一覧取得
	/// </summary>
	public static void TechBattleListRoom(_E_MOB_FIELD_MAP accessKey, long previousRoomUid, string search_key, System.Action<long, PvpRoomInfo[]> callBack)
	{
		NetManager.inst.RequestAPIAndReturnPacket((obj) =>
		{
			callBack(obj.reserve_map_uid, obj.infoS);
		}, ServerApi.TechnicalBattle_ListRoom, true, (int)accessKey, previousRoomUid, search_key);
	}

	/// <summary>
	/// 戦闘終了
	/// </summary>
	public static void TechBattleResult(bool isWin, System.Action<TechnicalBattleResult> callBack)
	{
		// The win flag is the only argument. The response's info is passed on as a
		// TechnicalBattleResult.
		NetManager.inst.RequestAPIAndReturnPacket((obj) =>
		{
			callBack(obj.info);
		}, ServerApi.TechnicalBattle_Result, true, isWin);
	}

	/// <param name="callBack"></param>
	public static void TechBattleClearList(System.Action<TechnicalBattleClearInfo[]> callBack)
	{
		// Sends no arguments and forwards the clear-info array as received.
		NetManager.inst.RequestAPIAndReturnPacket((obj) =>
		{
			callBack(obj.infoS);
		}, ServerApi.TechnicalBattle_ClearList, true);
	}

	/// <summary>
	/// 技巧ランキング情報取得
	/// </summary>
	/// <param name="callBack"></param>
	public static void TechBattleRanking(WHICH_RANKING_KIND? rankingKind, string topUserName, string topGuildName, System.Action<TechnicalBattleRankingSingle[]> callBack)
	{
		// The nullable rankingKind is cast to Object: a null value becomes a null reference, and a
		// set value becomes the boxed enum. The two name strings follow it. The callback receives
		// only single_dataS, so this overload suits kinds whose data arrives in that field.
		NetManager.inst.RequestAPIAndReturnPacket((obj) =>
		{
			callBack(obj.single_dataS);
		}, ServerApi.TechnicalBattle_Ranking, true, (Object)rankingKind, topUserName, topGuildName);
	}

	/// <summary>
	/// 技巧ランキング情報取得
	/// </summary>
	/// <param name="callBack"></param>
	public static void TechBattleGuildRanking(string topUserName, string topGuildName, System.Action<TechnicalBattleRankingMulti[]> callBack)
	{
		// Fixes the kind to WHICH_RANKING_KIND.MULTI_GUILD and reads multi_dataS from the same
		// TechnicalBattle_Ranking response.
		NetManager.inst.RequestAPIAndReturnPacket((obj) =>
		{
			callBack(obj.multi_dataS);
		}, ServerApi.TechnicalBattle_Ranking, true, (Object)WHICH_RANKING_KIND.MULTI_GUILD, topUserName, topGuildName);
	}

	/// <summary>
	/// 技巧ランキング情報取得
	/// </summary>
	/// <param name="callBack"></param>
	public static void TechBattlePartyRanking(string topUserName, string topGuildName, System.Action<TechnicalBattleRankingGuild[]> callBack)
	{
		// Despite the method name, the kind sent is WHICH_RANKING_KIND.GUILD, and the callback
		// reads guild_dataS.
		NetManager.inst.RequestAPIAndReturnPacket((obj) =>
		{
			callBack(obj.guild_dataS);
		}, ServerApi.TechnicalBattle_Ranking, true, (Object)WHICH_RANKING_KIND.GUILD, topUserName, topGuildName);
	}

	/// <summary>
	/// 技巧の戦場ランキング情報取得
	/// </summary>
	/// <param name="callBack"></param>
	public static void BestTechBattleRanking(WHICH_RANKING_KIND? rankingKind, System.Action<TechnicalBattleBestRankingInfo[]> callBack)
	{
		// Passes the nullable rankingKind as the only argument and forwards infoS. The Guild and
		// Party variants below fix the kind to MULTI_GUILD and PARTY respectively.
		NetManager.inst.RequestAPIAndReturnPacket((obj) =>
		{
			callBack(obj.infoS);
		}, ServerApi.TechBattle_BestRankingList, true, rankingKind);
	}

	/// <summary>
	/// 技巧の戦場ランキング情報取得
	/// </summary>
	/// <param name="callBack"></param>
	public static void BestTechBattleGuildRanking(System.Action<TechnicalBattleBestRankingInfo[]> callBack)
	{
		// Sends WHICH_RANKING_KIND.MULTI_GUILD to TechBattle_BestRankingList.
		NetManager.inst.RequestAPIAndReturnPacket((obj) =>
		{
			callBack(obj.infoS);
		}, ServerApi.TechBattle_BestRankingList, true, WHICH_RANKING_KIND.MULTI_GUILD);
	}

	/// <summary>
	/// 技巧の戦場ランキング情報取得
	/// </summary>
	/// <param name="callBack"></param>
	public static void BestTechBattlePartyRanking(System.Action<TechnicalBattleBestRankingInfo[]> callBack)
	{
		// Sends WHICH_RANKING_KIND.PARTY. The response array has the same
		// TechnicalBattleBestRankingInfo type for every kind.
		NetManager.inst.RequestAPIAndReturnPacket((obj) =>
		{
			callBack(obj.infoS);
		}, ServerApi.TechBattle_BestRankingList, true, WHICH_RANKING_KIND.PARTY);
	}

	#endregion
}
