/*
 * Wraps the game's server requests as static calls on CommonApi. Most methods build one request
 * packet from their arguments and hand it to NetManager.inst.ExchangePacket. That call passes the
 * typed reply, or selected fields of it, to the caller's callback and returns a Coroutine the
 * caller can yield on. The calls cover defense, terms of use, tutorial, campaigns, virtual
 * currency exchange, equip sets, the total point ranking event, tweet rewards, ASF guild battle,
 * time-limited resources and item sell history. Item sell history is the one multi-step path: a
 * coroutine requests page 0 to learn the page count and capacity, fetches the remaining pages in
 * order into one list, then calls the callback once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using AvatarGarage;
using UnityEngine;
using Torrelix;

public partial class CommonApi : CommonUtil
{
	#region -- 防衛 --

	/// <summary>
	/// 防衛のルーム一覧の取得を行う
	/// </summary>
	/// <returns>コルーチン</returns>
	public static Coroutine DefenseListRoomStart(System.Action<long, PvpRoomInfo[]> dst, int serch_organize_type)
	{
		// false and the search organize type go to the shared PvP room-list request, and
		// PvpRoomMode.Defense limits the list to defense rooms. listNo and roomData are passed to
		// dst unchanged.
		return NetManager.inst.ExchangePacket<PvpListRoomResponsePacket>((packet) => dst(packet.waitTime, packet.rooms), new PvpListRequest(false, serch_organize_type, PvpRoomMode.Defense, 0));
	}

	/// <summary>
	/// 防衛の初期データ取得を行う
	/// </summary>
	/// <returns>コルーチン</returns>
	public static Coroutine DefenseDataInitStart(System.Action<DefenseDataInitResponse> dst)
	{
		// The lambda forwards the whole reply to dst. A null dst is not caught here; it throws
		// only when the reply arrives and the lambda invokes it.
		return NetManager.inst.ExchangePacket<DefenseDataInitResponse>((packet) => dst(packet), new DefenseDataInitRequest());
	}

	/// <summary>
	/// 防衛のステータスの取得を行う
	/// </summary>
	/// <returns>コルーチン</returns>
	public static Coroutine DefenseStatusGetStart(System.Action<DefenseStatusGetResponse> dst)
	{
		// The request takes no arguments, so every call asks for the same status and the reply
		// goes to dst whole.
		return NetManager.inst.ExchangePacket<DefenseStatusGetResponse>((packet) => dst(packet), new DefenseStatusGetRequest());
	}

	/// <summary>
	/// 防衛の報酬取得を行う
	/// </summary>
	/// <returns>コルーチン</returns>
	public static Coroutine DefenseResultGetStart(System.Action<DefenseResultResponsePacket> dst)
	{
		// The request packet is built with no arguments, and dst receives the reply packet as is.
		return NetManager.inst.ExchangePacket<DefenseResultResponsePacket>((packet) => dst(packet), new DefenseResultRequestPacket());
	}

	/// <summary>
	/// 防衛のランキング取得
	/// </summary>
	/// <returns>コルーチン</returns>
	public static Coroutine DefenseRankingGetStart(System.Action<DefenseRankingResponsePacket> dst, int defense_id)
	{
		// The second constructor argument is false here and true in
		// DefenseLastWeekRankingGetStart; that bool is the only difference between the two calls.
		return NetManager.inst.ExchangePacket<DefenseRankingResponsePacket>((packet) => dst(packet), new DefenseRankingRequestPacket(defense_id, false));
	}

	/// <summary>
	/// 防衛の先週ランキング取得
	/// </summary>
	/// <returns>コルーチン</returns>
	public static Coroutine DefenseLastWeekRankingGetStart(System.Action<DefenseRankingResponsePacket> dst, int defense_id)
	{
		// This is the same request as the current ranking call except that the bool is true. Both
		// methods hand dst the same DefenseRankingResponsePacket type.
		return NetManager.inst.ExchangePacket<DefenseRankingResponsePacket>((packet) => dst(packet), new DefenseRankingRequestPacket(defense_id, true));
	}

	/// <summary>
	/// 防衛のランキング詳細取得
	/// </summary>
	/// <returns>コルーチン</returns>
	public static Coroutine DefenseRankingDetailGetStart(System.Action<DefenseRankingDetailResponsePacket> dst, int defense_id, int data_no)
	{
		// defense_id and data_no go to the request with the bool set to false. This mirrors
		// DefenseRankingGetStart, with data_no added to pick one detail entry.
		return NetManager.inst.ExchangePacket<DefenseRankingDetailResponsePacket>((packet) => dst(packet), new DefenseRankingDetailRequestPacket(defense_id, false, data_no));
	}

	/// <summary>
	/// 防衛の先週ランキング詳細取得
	/// </summary>
	/// <returns>コルーチン</returns>
	public static Coroutine DefenseLastWeekRankingDetailGetStart(System.Action<DefenseRankingDetailResponsePacket> dst, int defense_id, int data_no)
	{
		// This is the detail request with the bool set to true, matching
		// DefenseLastWeekRankingGetStart.
		return NetManager.inst.ExchangePacket<DefenseRankingDetailResponsePacket>((packet) => dst(packet), new DefenseRankingDetailRequestPacket(defense_id, true, data_no));
	}

	/// <summary>
	/// 防衛のスタミナ回復アイテム使用を行う
	/// </summary>
	/// <param name="item_no">使用するアイテム</param>
	/// <returns>コルーチン</returns>
	public static Coroutine DefenseStaminaRecoverItemUseStart(System.Action<DefenseStaminaRecoverItemUseResponse> dst, int item_no)
	{
		// item_no is forwarded unchanged. The reply reaches dst only through the lambda, as in the
		// other defense calls.
		return NetManager.inst.ExchangePacket<DefenseStaminaRecoverItemUseResponse>((packet) => dst(packet), new DefenseStaminaRecoverItemUseRequestPacket(item_no));
	}

	#endregion

	#region -- 利用規約 --

	/// <summary>
	/// 利用規約の同意を送る.
	/// </summary>
	/// <param name="dest">終了復帰先.</param>
	/// <returns>コルーチン</returns>
	public static Coroutine TermsAgreeReportStart(System.Action<TosAgreeResponsePacket> dest)
	{
		// dest is passed straight to ExchangePacket as the callback, with no wrapping lambda, so
		// the caller gets the reply packet directly.
		return NetManager.inst.ExchangePacket<TosAgreeResponsePacket>(dest, new TosAgreeRequestPacket());
	}

	#endregion

	#region -- チュートリアル --

	/// <summary>
	/// Tutorial cleared time Get通信を開始する
	/// </summary>
	/// <returns>コルーチン</returns>
	public static Coroutine TutorialCleardTimeGetStart(System.Action<GetCompletedTutorialResponsePacket> dest)
	{
		// 通信処理開始
		return NetManager.inst.ExchangePacket<GetCompletedTutorialResponsePacket>(dest, new GetCompletedTutorialRequestPacket());
	}

	#endregion

	#region -- キャンペーン --
	//==========================================================================
	// キャンペーン
	//==========================================================================

	/// <summary>
	/// キャンペーン一覧を取得.
	/// </summary>
	/// <returns>コルーチン</returns>
	public static Coroutine CampaignListGetSrart(System.Action<GetCampaignListResponsePacket> dest, int npcNo)
	{
		// 通信処理開始
		return NetManager.inst.ExchangePacket<GetCampaignListResponsePacket>(dest, new GetCampaignListRequestPacket(npcNo));
	}

	/// <summary>
	/// Coupon通信を開始する
	/// </summary>
	/// <returns>コルーチン</returns>
	public static Coroutine CampaignApplySrart(System.Action<ApplyCampaignResponsePacket> dest, int campaignNo)
	{
		// campaignNo is the only value sent. The caller gets the ApplyCampaignResponsePacket
		// through dest.
		return NetManager.inst.ExchangePacket<ApplyCampaignResponsePacket>(dest, new ApplyCampaignRequestPacket(campaignNo));
	}
	#endregion

	#region -- 交換予定 --
	//==========================================================================
	// 交換予定
	//==========================================================================

	/// <summary>
	/// Virtual currency list get start.
	/// </summary>
	/// <returns>The virtual currency list get srart.</returns>
	/// <param name="dest">Destination.</param>
	/// <param name="npcNo">Npc no.</param>
	public static Coroutine VirtualCurrencyListGetSrart(System.Action<GetVirtualCurrencyListResponsePacket> dest, int npcNo)
	{
		// npcNo is forwarded to the request, in the same way as CampaignListGetSrart.
		return NetManager.inst.ExchangePacket<GetVirtualCurrencyListResponsePacket>(dest, new GetVirtualCurrencyListRequestPacket(npcNo));
	}

	/// <summary>
	/// Virtual currency apply srart.
	/// </summary>
	/// <returns>The virtual currency apply srart.</returns>
	/// <param name="dest">Destination.</param>
	/// <param name="eventNo">Event no.</param>
	/// <param name="itemUid">Item uid.</param>
	/// <param name="lot">Lot.</param>
	public static Coroutine VirtualCurrencyApplySrart(System.Action<ApplyVirtualCurrencyResponsePacket> dest, int eventNo, long itemUid, int lot)
	{
		// eventNo, itemUid and lot go to the request constructor in that order. Swapping the two
		// int arguments at a call site would still compile.
		return NetManager.inst.ExchangePacket<ApplyVirtualCurrencyResponsePacket>(dest, new ApplyVirtualCurrencyRequestPacket(eventNo, itemUid, lot));
	}

	/// <summary>
	/// 通信処理開始. 指定されたアドレスにリンクされている引継ぎ仮想通貨キャンペーンアイテムを返す
	/// </summary>
	public static Coroutine AddressVirtualCurrencyRequestPacket(System.Action<AddressVirtualCurrencyResponsePacket> dest, string address)
	{
		// The address string is forwarded unchanged, and any check on it is left to the request
		// packet or the server.
		return NetManager.inst.ExchangePacket<AddressVirtualCurrencyResponsePacket>(dest, new AddressVirtualCurrencyRequestPacket(address));
	}
	/// <summary>
	/// 通信処理開始. さっきリンクした引継ぎ仮想通貨キャンペーンアイテムを返す
	/// </summary>
	public static Coroutine RegisteredAddressVirtualCurrencyRequestPacket(System.Action<RegisteredAddressVirtualCurrencyResponsePacket> dest)
	{
		// The request carries no arguments, so the reply depends only on server-side state for
		// this player.
		return NetManager.inst.ExchangePacket<RegisteredAddressVirtualCurrencyResponsePacket>(dest, new RegisteredAddressVirtualCurrencyRequestPacket());
	}
	#endregion

	#region -- 装備セット --

	/// <summary>
	/// チームを一括で保存
	/// </summary>
	/// <returns>コルーチン</returns>
	public static Coroutine EquipSetSaveStart(System.Action<EquipSetSaveResponse> dst, int setNo, long[] equipItemList, long[] avatarItemList)
	{
		// setNo and both id arrays are handed to the request constructor as given. The reply goes
		// to dst whole.
		return NetManager.inst.ExchangePacket<EquipSetSaveResponse>((packet) => dst(packet), new EquipSetSaveRequest(setNo, equipItemList, avatarItemList));
	}

	/// <summary>
	/// セットを読み込む
	/// </summary>
	/// <returns>コルーチン</returns>
	public static Coroutine EquipSetLoadStart(System.Action<EquipSetLoadResponse> dst, int setNo)
	{
		// Only setNo is sent. The loaded set comes back in EquipSetLoadResponse.
		return NetManager.inst.ExchangePacket<EquipSetLoadResponse>((packet) => dst(packet), new EquipSetLoadRequest(setNo));
	}

	/// <summary>
	/// セットを装備
	/// </summary>
	/// <returns>コルーチン</returns>
	public static Coroutine EquipSetEquipStart(System.Action<EquipSetEquipResponse> dst, int setNo)
	{
		// This overload uses the one-argument EquipSetEquipRequest constructor. The overload below
		// adds the isEquipOnly and isAvatarOnly flags.
		return NetManager.inst.ExchangePacket<EquipSetEquipResponse>((packet) => dst(packet), new EquipSetEquipRequest(setNo));
	}

	/// <summary>
	/// セットを装備
	/// </summary>
	/// <returns>コルーチン</returns>
	public static Coroutine EquipSetEquipStart(System.Action<EquipSetEquipResponse> dst, int setNo, bool isEquipOnly, bool isAvatarOnly)
	{
		// The two bools go to the three-argument request constructor after setNo. The reply type
		// is the same as in the overload above.
		return NetManager.inst.ExchangePacket<EquipSetEquipResponse>((packet) => dst(packet), new EquipSetEquipRequest(setNo, isEquipOnly, isAvatarOnly));
	}
	#endregion

	#region -- トータルポイントランキングイベント --

	/// <summary>
	/// トータルポイントランキングイベントのルーム立て
	/// </summary>
	/// <returns>コルーチン</returns>
	public static Coroutine TotalPointRankingEventMakeRoomStart(System.Action<ServerApiResult, MapApiResult> dst, int map_no, int maximum_join, int timeLimit_sec, int waitTime_sec, string comment, string password, int mission_no, int limit_lv_min, int limit_lv_max, int limit_rein_min, int limit_rein_max, int combatPowerMin, int combatPowerMax)
	{
		// The caller's arguments fill map, player count, time limits, comment, password, mission,
		// level, rein and combat power limits. The rest is fixed:
		// FieldVsRule.TOTAL_POINT_RANKING_EVENT, PvpRoomMode.TotalPointRanking, TeamType.FREE,
		// string.Empty, three false flags and two zeros. dst receives only packet.result and
		// packet.map_result.
		return NetManager.inst.ExchangePacket<PvpMakeRoomResponsePacket>((packet) => dst(packet.result, packet.map_result), new PvpMakeRoomRequest(map_no, maximum_join, timeLimit_sec, waitTime_sec, comment, password, FieldVsRule.TOTAL_POINT_RANKING_EVENT, 0, PvpRoomMode.TotalPointRanking, mission_no, limit_lv_min, limit_lv_max, false, PvRuleElement.TeamType.FREE, false, limit_rein_min, limit_rein_max, string.Empty, false, 0, combatPowerMin, combatPowerMax));
	}

	/// <summary>
	/// トータルポイントランキングイベントのルーム一覧の取得を行う
	/// </summary>
	/// <returns>コルーチン</returns>
	public static Coroutine TotalPointRankingEventListRoomStart(System.Action<long, PvpRoomInfo[]> dst, int serch_organize_type)
	{
		// This is the same request as DefenseListRoomStart except for
		// PvpRoomMode.TotalPointRanking. dst receives packet.waitTime first, then packet.rooms.
		return NetManager.inst.ExchangePacket<PvpListRoomResponsePacket>((packet) => dst(packet.waitTime, packet.rooms), new PvpListRequest(false, serch_organize_type, PvpRoomMode.TotalPointRanking, 0));
	}

	/// <summary>
	/// トータルポイントランキングイベントの初期データ取得を行う
	/// </summary>
	/// <returns>コルーチン</returns>
	public static Coroutine TotalPointRankingEventDataInitStart(System.Action<TotalPointRankingEventDataInitResponse> dst)
	{
		// The request takes no arguments. dst gets the full init response.
		return NetManager.inst.ExchangePacket<TotalPointRankingEventDataInitResponse>((packet) => dst(packet), new TotalPointRankingEventDataInitRequest());
	}

	/// <summary>
	/// トータルポイントランキングイベントのステータスの取得を行う
	/// </summary>
	/// <returns>コルーチン</returns>
	public static Coroutine TotalPointRankingEventStatusGetStart(System.Action<TotalPointRankingEventStatusGetResponse> dst)
	{
		// The status reply is forwarded to dst unchanged.
		return NetManager.inst.ExchangePacket<TotalPointRankingEventStatusGetResponse>((packet) => dst(packet), new TotalPointRankingEventStatusGetRequest());
	}

	/// <summary>
	/// トータルポイントランキングイベントの報酬取得を行う
	/// </summary>
	/// <returns>コルーチン</returns>
	public static Coroutine TotalPointRankingEventResultGetStart(System.Action<TotalPointRankingEventResultResponsePacket> dst)
	{
		// The request carries no arguments. dst receives the
		// TotalPointRankingEventResultResponsePacket as is.
		return NetManager.inst.ExchangePacket<TotalPointRankingEventResultResponsePacket>((packet) => dst(packet), new TotalPointRankingEventResultRequestPacket());
	}

	/// <summary>
	/// トータルポイントランキングイベントのランキング取得を行う
	/// </summary>
	/// <returns>コルーチン</returns>
	public static Coroutine TotalPointRankingEventRankingGetStart(System.Action<TotalPointRankingEventRankingResponse> dst, int startIndex, int dataCount)
	{
		// startIndex and dataCount are forwarded unchanged, so the caller picks which part of the
		// ranking to request.
		return NetManager.inst.ExchangePacket<TotalPointRankingEventRankingResponse>((packet) => dst(packet), new TotalPointRankingEventRankingRequestPacket(startIndex, dataCount));
	}

	/// <summary>
	/// トータルポイントランキングイベントの自分のランキングデータ取得
	/// </summary>
	/// <returns>コルーチン</returns>
	public static Coroutine TotalPointRankingEventMyRankingDataGetStart(System.Action<TotalPointRankingEventMyRankingDataResponse> dst, int dataRange)
	{
		// dataRange is the only value sent with this request.
		return NetManager.inst.ExchangePacket<TotalPointRankingEventMyRankingDataResponse>((packet) => dst(packet), new TotalPointRankingEventMyRankingDataRequestPacket(dataRange));
	}

	/// <summary>
	/// トータルポイントランキングイベントのスタミナ回復アイテム使用を行う
	/// </summary>
	/// <param name="item_no">使用するアイテム</param>
	/// <returns>コルーチン</returns>
	public static Coroutine TotalPointRankingEventStaminaRecoverItemUseStart(System.Action<TotalPointRankingEventStaminaRecoverItemUseResponse> dst, int item_no)
	{
		// item_no is forwarded as given, mirroring DefenseStaminaRecoverItemUseStart for this
		// event.
		return NetManager.inst.ExchangePacket<TotalPointRankingEventStaminaRecoverItemUseResponse>((packet) => dst(packet), new TotalPointRankingEventStaminaRecoverItemUseRequestPacket(item_no));
	}

	#endregion

	#region -- ツイート特典 --

	/// <summary>
	/// Tweetバフワーディング取得を開始する
	/// </summary>
	public static Coroutine TweetBuffWordingGetStart(System.Action<TweetBuffWordingResponsePacket> dst)
	{
		// No arguments are sent. The reply reaches dst through the lambda.
		return NetManager.inst.ExchangePacket<TweetBuffWordingResponsePacket>((packet) => dst(packet), new TweetBuffWordingRequestPacket());
	}

	#endregion

	#region -- ラストシーンファイト --

	/// <summary>
	/// ASFギルドバトル得点情報取得を開始する
	/// </summary>
	public static Coroutine AsfGuildBattleGetScoreStart(System.Action<AsfGuildBattleGetScoreResponsePacket> dst)
	{
		// The score request is built with no arguments and its reply goes to dst unchanged.
		return NetManager.inst.ExchangePacket<AsfGuildBattleGetScoreResponsePacket>((packet) => dst(packet), new AsfGuildBattleGetScoreRequestPacket());
	}

	/// <summary>
	/// ASFギルドバトル取得リザルトを開始する
	/// </summary>
	public static Coroutine AsfGuildBattleGetResultStart(System.Action<AsfGuildBattleGetResultResponsePacket> dst)
	{
		// This is the same pattern as the score call, with the result packet types.
		return NetManager.inst.ExchangePacket<AsfGuildBattleGetResultResponsePacket>((packet) => dst(packet), new AsfGuildBattleGetResultRequestPacket());
	}

	#endregion

	#region -- 時限解放リソース --

	/// <summary>
	/// 時限解放リソース一覧の取得を開始する
	/// </summary>
	public static Coroutine TimeLimitResourceListGetStart(System.Action<TimeLimitResourceListResponsePacket> dst, TimeLimitResourceElement.ResourceType type)
	{
		// The enum value is cast to int for the request. A value outside the defined members would
		// still be sent as its number.
		return NetManager.inst.ExchangePacket<TimeLimitResourceListResponsePacket>(dst, new TimeLimitResourceListRequestPacket((int)type));
	}

	#endregion

	#region -- アイテム売却履歴 --

	/// <summary>
	/// アイテム売却履歴情報を取得します
	/// </summary>
	/// <returns>コルーチン</returns>
	public static Coroutine ListupItemSellHistoryStart(System.Action<ItemSellHistoryListResponsePacket> dst)
	{
		// The paging coroutine runs on NetManager.inst, and the returned Coroutine finishes only
		// after every page has been fetched and dst has been called.
		return NetManager.inst.StartCoroutine(ListupItemSellHistoryStartByPage(dst));
	}
  
	/// <summary>
	/// アイテム売却履歴情報をページごとに取得を行うコルーチン
	/// </summary>
	/// <returns>コルーチン</returns>
	private static IEnumerator ListupItemSellHistoryStartByPage(System.Action<ItemSellHistoryListResponsePacket> dst)
	{
		// This list collects every page in page order, and the final response is built from it.
		List<InventoryListResponsePacket.Bag> list = new List<InventoryListResponsePacket.Bag>();
		// maxPage starts at 0. If the page-0 callback never runs, the loop below is skipped and
		// dst receives an empty array.
		int maxPage = 0;
		// capacity also stays 0 unless the page-0 reply sets it. Later pages never change it.
		int capacity = 0;
		// Page 0 is fetched first; its reply carries maxSplit (the page count) and capacity.
		yield return NetManager.inst.ExchangePacket<ItemSellHistoryByPageResponsePacket>((packet) =>
			{
				// Page 0 items are added first. Because each later page is awaited before the next
				// starts, the list stays in page order.
				list.AddRange(packet.dataS);
				// maxSplit is the total number of pages. For example, maxSplit 3 fetches pages 1
				// and 2 below, and maxSplit 1 or 0 fetches nothing more.
				maxPage = packet.maxSplit;
				// capacity is taken only from the page-0 reply and is copied into the final
				// packet.
				capacity = packet.capacity;
			},
			new ItemSellHistoryByPageRequest(0, 5)
		);
		// 複数エクスチェンジパケットにする: pages 1 to maxSplit-1, one after another.
		for (int idx = 1; idx < maxPage; idx++)
		{
			// Yielding on each page's coroutine finishes it before the next request is sent, so
			// the pages never append to the shared list out of order.
			yield return ListupItemSellHistoryTask(idx, list);
		}
		// ロード画面解除
		UIManager.MainUIVisible = true;
		// The merged list is turned into an array for the one reply dst receives. This happens
		// after MainUIVisible is set back to true.
		dst(new ItemSellHistoryListResponsePacket { capacity = capacity, dataS = list.ToArray() });
	}
  
	/// <summary>
	/// idx is the page index sent to the server, starting at 1; the reply for that page (its
	/// splitIdx) is appended to itemList.
	/// </summary>
	private static Coroutine ListupItemSellHistoryTask(int idx, List<InventoryListResponsePacket.Bag> itemList)
	{
		// ExchangePacketWithTrap gets the predicate splitIdx == idx, which ties the handled reply
		// to the page that was requested. The request uses the same second argument, 5, as the
		// page-0 request.
		return NetManager.inst.ExchangePacketWithTrap<ItemSellHistoryByPageResponsePacket>(
			packet =>
			{
				// Items go into the caller's list, which is the same list the paging coroutine
				// turns into the final array.
				itemList.AddRange(packet.dataS);
			},
			new ItemSellHistoryByPageRequest(idx, 5),
			packet => packet.splitIdx == idx
		);
	}

	/// <summary>
	/// アイテム売却履歴から買い戻しを行います
	/// </summary>
	/// <returns>コルーチン</returns>
	/// <param name="dst">Dst.</param>
	public static Coroutine ItemSellHistoryBuyback(System.Action<ItemSellHistoryBuybackResponsePacket> dst, int historyIndex, long unqNo, int itemNo)
	{
		// 通信処理開始
		return NetManager.inst.ExchangePacket<ItemSellHistoryBuybackResponsePacket>((packet) => dst(packet), new ItemSellHistoryBuybackRequest(historyIndex, unqNo, itemNo));
	}

	#endregion
}
