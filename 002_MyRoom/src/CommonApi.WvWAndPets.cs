using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
#if UNITY_EDITOR
using UnityEditor;

#endif

public partial class CommonApi : CommonUtil
{

	public static Coroutine WvWObjectHealStart(System.Action<ServerApiResult> dst, int wvw_ctrl_object_id, int use_crystal)
	{
		return NetManager.inst.ExchangePacket<WvWObjectHealResponsePacket>((WvWObjectHealResponsePacket p) => dst(p.result), new WvWObjectHealRequest(wvw_ctrl_object_id, use_crystal));
	}

	public static Coroutine WvWObjectAddMhpStart(System.Action<ServerApiResult> dst, int wvw_ctrl_object_id, int add_crystal)
	{
		return NetManager.inst.ExchangePacket<WvWObjectAddStatusResponsePacket>((WvWObjectAddStatusResponsePacket p) => dst(p.result), new WvWObjectAddStatusRequest(wvw_ctrl_object_id, add_crystal, false));
	}

	public static Coroutine WvWPassFieldStart(System.Action<ServerApiResult> dst)
	{
		return NetManager.inst.ExchangePacket<WvWPassFieldResponsePacket>((WvWPassFieldResponsePacket p) => dst(p.result), new WvWPassFieldRequest());
	}

	public static Coroutine WvWTransportFieldStart(System.Action<ServerApiResult> dst, int trans_field_no)
	{
		return NetManager.inst.ExchangePacket<WvWTransportFieldResponsePacket>((WvWTransportFieldResponsePacket p) => dst(p.result), new WvWTransportFieldRequest(trans_field_no));
	}

	/// <summary>
	/// Returnがあるバージョンと無いバージョン1　Start()とExcuteするバージョン
	/// </summary>
	/// <param name="dst">戻り関数</param>
	/// <returns></returns>
	public static Coroutine WvWChargeStart(System.Action<WvWChargeResponsePacket> dst, int wvw_ctrl_object_id)
	{
		return NetManager.inst.ExchangePacket<WvWChargeResponsePacket>((WvWChargeResponsePacket p) => dst(p), new WvWChargeRequest(wvw_ctrl_object_id));
	}

	public static Coroutine WvWSpecialSummonLv1Start(System.Action<ServerApiResult> dst, int wvw_ctrl_object_id, int add_crystal)
	{
		return NetManager.inst.ExchangePacket<WvWSpecialSummonResponsePacket>((WvWSpecialSummonResponsePacket p) => dst(p.result), new WvWSpecialSummonRequest(wvw_ctrl_object_id, add_crystal, 1));
	}

	public static Coroutine WvWSpecialSummonLv2Start(System.Action<ServerApiResult> dst, int wvw_ctrl_object_id, int add_crystal)
	{
		return NetManager.inst.ExchangePacket<WvWSpecialSummonResponsePacket>((WvWSpecialSummonResponsePacket p) => dst(p.result), new WvWSpecialSummonRequest(wvw_ctrl_object_id, add_crystal, 2));
	}

	public static Coroutine WvWSpecialSummonLv3Start(System.Action<ServerApiResult> dst, int wvw_ctrl_object_id, int add_crystal)
	{
		return NetManager.inst.ExchangePacket<WvWSpecialSummonResponsePacket>((WvWSpecialSummonResponsePacket p) => dst(p.result), new WvWSpecialSummonRequest(wvw_ctrl_object_id, add_crystal, 3));
	}

	public static Coroutine WvWObjectMenuInfoGetStart(System.Action<WvWObjectMenuInfoGetResponsePacket> dst)
	{
		return NetManager.inst.ExchangePacket<WvWObjectMenuInfoGetResponsePacket>((WvWObjectMenuInfoGetResponsePacket p) => dst(p), new WvWObjectMenuInfoGetRequest());
	}

	public static Coroutine WvWReturnLobbyStart(System.Action<ServerApiResult> dst)
	{
		return NetManager.inst.ExchangePacket<WvWReturnLobbyResponsePacket>((WvWReturnLobbyResponsePacket p) => dst(p.result), new WvWReturnLobbyRequest());
	}

	public static Coroutine WvWObjectAddDefMdefLv1Start(System.Action<ServerApiResult> dst, int wvw_ctrl_object_id, int add_crystal)
	{
		return NetManager.inst.ExchangePacket<WvWObjectAddStatus2ResponsePacket>((WvWObjectAddStatus2ResponsePacket p) => dst(p.result), new WvWObjectAddStatus2Request(wvw_ctrl_object_id, add_crystal, 1, true));
	}

	public static Coroutine WvWObjectAddDefMdefLv2Start(System.Action<ServerApiResult> dst, int wvw_ctrl_object_id, int add_crystal)
	{
		return NetManager.inst.ExchangePacket<WvWObjectAddStatus2ResponsePacket>((WvWObjectAddStatus2ResponsePacket p) => dst(p.result), new WvWObjectAddStatus2Request(wvw_ctrl_object_id, add_crystal, 2, true));
	}

	public static Coroutine WvWObjectAddDefMdefLv3Start(System.Action<ServerApiResult> dst, int wvw_ctrl_object_id, int add_crystal)
	{
		return NetManager.inst.ExchangePacket<WvWObjectAddStatus2ResponsePacket>((WvWObjectAddStatus2ResponsePacket p) => dst(p.result), new WvWObjectAddStatus2Request(wvw_ctrl_object_id, add_crystal, 3, true));
	}

	public static Coroutine MobBookListGet(System.Action<ServerApiResult, MobBookListGetResponse.MobBookListData> dst, int offset = 0, bool ascending = true, int limit = 300)
	{
		return NetManager.inst.ExchangePacket<MobBookListGetResponse>((MobBookListGetResponse p) => dst(p.result, p.data), new MobBookListGetRequest(offset, ascending, limit));
	}

	/// <summary>
	/// Reads every page, each from the offset the previous one gave, until a page says no more
	/// follow. A failed page ends the reading; dst gets its result and the mobs read so far.
	/// </summary>
	public static IEnumerator MobBookListGetAll(System.Action<ServerApiResult, MobBookListGetResponse.MobInfo[]> dst)
	{
		List<MobBookListGetResponse.MobInfo> infoList = new List<MobBookListGetResponse.MobInfo>();
		int offset = 0;
		ServerApiResult res = ServerApiResult.None;

		while (true)
		{
			MobBookListGetResponse.MobBookListData page = default(MobBookListGetResponse.MobBookListData);
			res = ServerApiResult.None;
			yield return MobBookListGet((apiResult, data) =>
			{
				res = apiResult;
				page = data;
			}, offset: offset);

			if (res != ServerApiResult.GAMEAPIRESULT_OK)
				break;

			infoList.AddRange(page.mobInfoS);
			if (!page.hasNext)
				break;
			offset = page.offset;
		}

		dst(res, infoList.ToArray());
	}

	/// <summary>
	/// サーバーからホストの再取得をするタスク。
	/// ポートは固定 Yieldのある物ではない為、コルーチンハンドルなりでの起動が必要。
	/// </summary>
	/// <returns></returns>
	public static IEnumerator UpdateServerMappingTask()
	{
		// Up to three tries on a one-off socket, the later ones after a short wait. An answer
		// ends the tries; an empty one keeps the current list.
		for (int retry_count = 0; retry_count < 3; retry_count++)
		{
			if (retry_count != 0)
			{
				yield return new WaitForSeconds(0.65f);
			}
			GetProcessMappingResponse response = null;
			bool is_fin = false;
			Coroutine task = Torrelix.ServerAPI.EasyPacketChange<GetProcessMappingResponse>(res => { response = res; is_fin = true; }, new GetProcessMappingRequest());
			while (task != null && !is_fin)
			{
				yield return null;
			}
			if (response != null)
			{
				if (response.infoS.Length > 0)
				{
					ServerInfo.currentServerInfo.serverMappingInfoList = NetManager.ToServerMappingInfoList(response.infoS);
				}
				break;
			}
		}
	}


	public static IEnumerator NopTask() { yield break;}

	public static bool isLastAuthGm { get; set; }

	/// <summary>
	/// 認証だけを扱う 認証先を選択するタスク
	/// </summary>
	/// <returns></returns>
	public static IEnumerator AuthLoginTask(System.Action<AuthResponse, TcpSocketWrapper> dst, AccountInfo accinfo, HostAndPort[] trying_hostS, float eachTimeout, MonoBehaviour corutineHolder)
	{
		return connectServerAuthSecuringTcp(dst, corutineHolder, accinfo, trying_hostS, eachTimeout);
	}

	public static YieldInstruction AchieveGainAllStart(Action<AchieveGainAllResponsePacket> dst, bool to_garage)
	{
		return NetManager.inst.ExchangePacket<AchieveGainAllResponsePacket>((AchieveGainAllResponsePacket p) => dst(p), new AchieveGainAllRequest(to_garage));
	}


	public static void ConfirmNewSale()
	{
		GameCommandApi.RequestCommand("SALE_CONFIRM");
	}

	public static YieldInstruction PetSellStart(Action<ServerApiResult> dst, long pet_uid)
	{
		return PetSellStart((result, _) => dst(result), new[] { pet_uid });
	}
	public static YieldInstruction PetSellStart(Action<ServerApiResult, int> dst, long[] pet_uidS)
	{
		return NetManager.inst.ExchangePacket<PetSellResponse>((PetSellResponse p) => dst(p.result, p.sum_price), new PetSellRequest(pet_uidS));
	}

	public static YieldInstruction PetChangeTakingStart(Action<ServerApiResult> dst, long pet_uid, bool state)
	{
		return NetManager.inst.ExchangePacket<PetChangeStateResponse>((PetChangeStateResponse p) => dst(p.result), new PetChangeStateRequest(pet_uid, null, state ? 1 : 0));
	}

	public static YieldInstruction PetChangeLockStart(Action<ServerApiResult> dst, long pet_uid, bool state)
	{
		return NetManager.inst.ExchangePacket<PetChangeStateResponse>((PetChangeStateResponse p) => dst(p.result), new PetChangeStateRequest(pet_uid, state, null));
	}

	public static YieldInstruction PetListingStart(System.Action<PetData[]> dst)
	{
		return NetManager.inst.ExchangePacket<PetListingResponse>((PetListingResponse p) => dst(p.infoS), new PetListingRequest());
	}

	public static YieldInstruction PetDrawAllFromShopStart(System.Action<ServerApiResult> dst)
	{
		return NetManager.inst.ExchangePacket<PetDrawAllFromShopResponse>((PetDrawAllFromShopResponse p) => dst(p.result), new PetDrawAllFromShopRequest());
	}

	public static YieldInstruction PetGetStatusEffectStart(Action<PetGetStatusEffectResponse.Info?> dst, long pet_uid)
	{
		return NetManager.inst.ExchangePacket<PetGetStatusEffectResponse>((PetGetStatusEffectResponse p) => dst(p.info), new PetGetStatusEffectRequest(pet_uid, 0, 0));
	}

	public static YieldInstruction PetGetStatusEffectStart(Action<PetGetStatusEffectResponse.Info?> dst, int pet_no, int pet_lv)
	{
		return NetManager.inst.ExchangePacket<PetGetStatusEffectResponse>((PetGetStatusEffectResponse p) => dst(p.info), new PetGetStatusEffectRequest(0L, pet_no, pet_lv));
	}

	public static YieldInstruction PetFeedStart(Action<ServerApiResult> dst, long pet_uid, MinimumItemInfo[] cost_itemS)
	{
		return NetManager.inst.ExchangePacket<PetFeedResponse>((PetFeedResponse p) => dst(p.result), new PetFeedRequest(pet_uid, cost_itemS));
	}

	public static YieldInstruction PetMixStart(Action<ServerApiResult, bool> dst, long pet_uid, long[] cost_pet_uidS)
	{
		return NetManager.inst.ExchangePacket<PetMixResponse>((PetMixResponse p) => dst(p.result, p.critical_suc), new PetMixRequest(pet_uid, cost_pet_uidS, false));
	}

	public static YieldInstruction PetMixCalcStart(Action<ServerApiResult, int, int, int> dst, long pet_uid, long[] cost_pet_uidS)
	{
		return NetManager.inst.ExchangePacket<PetMixResponse>((PetMixResponse p) => dst(p.result, p.after_lv, p.gain_exp, p.cost_money), new PetMixRequest(pet_uid, cost_pet_uidS, true));
	}

	public static YieldInstruction PetEvolveStart(Action<ServerApiResult> dst, long pet_uid)
	{
		return NetManager.inst.ExchangePacket<PetEvolveResponse>((PetEvolveResponse p) => dst(p.result), new PetEvolveRequest(pet_uid));
	}

	public static YieldInstruction PetCollectionListingStart(Action<PetCollectionData[]> dst)
	{
		return NetManager.inst.ExchangePacket<PetCollectionListingResponse>((PetCollectionListingResponse p) => dst(p.infoS), new PetCollectionListingRequest());
	}

	public static YieldInstruction PetDrawFromSpecialEventStart(Action<ServerApiResult> dst, int pet_no)
	{
		return NetManager.inst.ExchangePacket<PetDrawSpecialEventResponse>((PetDrawSpecialEventResponse p) => dst(p.result), new PetDrawSpecialEventRequest(pet_no));
	}

	public static YieldInstruction PetGetBoxLimitStart(Action<int> dst)
	{
		return GameCommandApi.CallCommand((string[] resData) =>
		{
			Array.Resize(ref resData, 4);
			dst(int.Parse(resData[3]));
		}, "getPetBoxAmount");
	}

	public static YieldInstruction PetGetBoxAmountStart(Action<int, int> dst)
	{
		return GameCommandApi.CallCommand((string[] resData) =>
		{
			Array.Resize(ref resData, 4);
			int amount = int.Parse(resData[2]);
			int inCount = int.Parse(resData[3]);
			dst(amount, inCount);
		}, "getPetBoxAmount");
	}

	public static YieldInstruction WorldOverCharacterCopyStart(Action<ServerApiResult> dst, MinimumItemInfo[] take_itemS)
	{
		return NetManager.inst.ExchangePacket<WorldOverCopyResponse>((WorldOverCopyResponse p) => dst(p.result), new WorldOverCopyRequest(take_itemS, 0));
	}

	public static YieldInstruction WorldOverCharacterCopyStart(Action<ServerApiResult> dst, MinimumItemInfo[] take_itemS, int send_money)
	{
		return NetManager.inst.ExchangePacket<WorldOverCopyResponse>((WorldOverCopyResponse p) => dst(p.result), new WorldOverCopyRequest(take_itemS, send_money));
	}

	public static YieldInstruction WorldOverCharacterCopy2Start(Action<ServerApiResult> dst)
	{
		return NetManager.inst.ExchangePacket<WorldOverCopy2Response>((WorldOverCopy2Response p) => dst(p.result), new WorldOverCopy2Request());
	}

	public static YieldInstruction WorldOverCharacterInfoGetStart(Action<ServerApiResult, WvwSimpleCopyCharacterInfo?> dst)
	{
		return NetManager.inst.ExchangePacket<WorldOverInfoGetResponse>((WorldOverInfoGetResponse p) => dst(p.result, p.info), new WorldOverInfoGetRequest());
	}

	public static YieldInstruction WorldOverCharacterInfoSetStart(Action<ServerApiResult> dst, int? team_no, int? field_no)
	{
		return NetManager.inst.ExchangePacket<WorldOverInfoSetResponse>((WorldOverInfoSetResponse p) => dst(p.result), new WorldOverInfoSetRequest(team_no, field_no));
	}


	/// <summary>
	/// 演習場室パケット
	/// 開始状態か進行状態か等 さらに参加内容も取れるので、まずこれを取る。
	/// </summary>
	/// <param name="dst"></param>
	/// <returns></returns>
	public static Coroutine UserRaidGetStartUID(Action<UserRaidStartUIDResponsePacket> dst)
	{
		return NetManager.inst.ExchangePacket<UserRaidStartUIDResponsePacket>((UserRaidStartUIDResponsePacket p) => dst(p), new UserRaidStartUIDRequestPacket());
	}

	public static Coroutine UserRaidMakeRoomStart(Action<ServerApiResult, MapApiResult> dst, int map_no, int maximum_jon, int timeLimit_sec, int waitTime_sec, string comment, string password, FieldVsRule rule, int rule_option, int mission_no, int limit_lv_min, int limit_lv_max)
	{
		bool free_join = false;
		return NetManager.inst.ExchangePacket<PvpMakeRoomResponsePacket>((PvpMakeRoomResponsePacket p) => dst(p.result, p.map_result), new PvpMakeRoomRequest(map_no, maximum_jon, timeLimit_sec, waitTime_sec, comment, password, rule, rule_option, PvpRoomMode.UserRaid, mission_no, limit_lv_min, limit_lv_max, false, PvRuleElement.TeamType.FREE, false, 0, -1, string.Empty, free_join, 0, 0, 0));
	}

	public static Coroutine UserRaidListRoomStart(System.Action<long, PvpRoomInfo[]> dst, int serch_organize_type)
	{
		return NetManager.inst.ExchangePacket<PvpListRoomResponsePacket>((PvpListRoomResponsePacket p) => dst(p.waitTime, p.rooms), new PvpListRequest(false, serch_organize_type, PvpRoomMode.UserRaid, 0));
	}

	public static Coroutine UserRaidRewardStart(System.Action<UserRaidRewardResponsePacket> dst, int raid_uid)
	{
		return NetManager.inst.ExchangePacket<UserRaidRewardResponsePacket>((UserRaidRewardResponsePacket p) => dst(p), new UserRaidRewardRequestPacket(raid_uid));
	}

	public static Coroutine UserRaidAcceptStart(System.Action<UserRaidAcceptResponsePacket> dst, int raid_uid)
	{
		return NetManager.inst.ExchangePacket<UserRaidAcceptResponsePacket>((UserRaidAcceptResponsePacket p) => dst(p), new UserRaidAcceptRequestPacket(raid_uid));
	}

	public static Coroutine UserRaidGetInfoStart(System.Action<UserRaidInfoResponsePacket> dst, int raid_uid)
	{
		return NetManager.inst.ExchangePacket<UserRaidInfoResponsePacket>((UserRaidInfoResponsePacket p) => dst(p), new UserRaidInfoRequestPacket(raid_uid));
	}

	/// <summary> アイテムの状態取得を何時でもとる事が可能。が、一応からめでも再取得を繰り返さない様に、ステータスがある場合は再取得を定時実行処理では止めて置く。
	///  </summary>
	/// <returns></returns>

	public static Coroutine GetItemStatusStart(System.Action<GetItemStatusResponse> dst, long item_uid)
	{
		long item_uid2 = item_uid;

		return NetManager.inst.ExchangePacketWithTrap<GetItemStatusResponse>((GetItemStatusResponse p) => dst(p), new GetItemStatusRequest(item_uid2), (GetItemStatusResponse p) =>
		{
			return p.item_uid == item_uid2;
		});

	}

	public static Coroutine BuildArosalStart(System.Action<ServerApiResult, bool> dst, long tgt_item_uid, long cost_item_uid, AmountStackInfo[] oab_itemS, AmountStackInfo[] stone_itemS, AmountStackInfo[] spc_itemS)
	{
		return NetManager.inst.ExchangePacket<BuildArosalResponse>((BuildArosalResponse p) => dst(p.result, p.sucess), new BuildArosalRequest(tgt_item_uid, cost_item_uid, oab_itemS, stone_itemS, spc_itemS));
	}

	/// <summary>
	/// ガチャパケット
	/// </summary>
	/// <param name="dst"></param>
	/// <param name="gacha_no"></param>
	/// <param name="do_set"></param>
	/// <returns></returns>
	public static Coroutine GameGachaDoStart(Action<GameGachaDoResponse> dst, int gacha_no, bool do_set)
	{
		return NetManager.inst.ExchangePacket<GameGachaDoResponse>((GameGachaDoResponse p) => dst(p), new GameGachaDoRequest(gacha_no, do_set));
	}

	[System.Obsolete]
	public static Coroutine GameGachaListLineupStart(System.Action<int[]> dst, int gacha_no)
	{
		return NetManager.inst.ExchangePacket<GameGachaListLineupResponse>((GameGachaListLineupResponse p) => dst(Array.ConvertAll(p.dataS, data => data.item_no)), new GameGachaListRequest(gacha_no));
	}

	public static Coroutine GameGachaListLineupStart_New(System.Action<GameGachaListLineupResponse.LineupData[]> dst, int gacha_no)
	{
		return NetManager.inst.ExchangePacket<GameGachaListLineupResponse>((GameGachaListLineupResponse p) => dst(p.dataS), new GameGachaListRequest(gacha_no));
	}

	public static Coroutine GetRecentChatLog(Action<ServerApiResult> dst, long last_history_no)
	{
		return GameCommandApi.CallCommand((string[] resData) => dst((ServerApiResult)int.Parse(resData[0])), "GET_MESSAGE", last_history_no);
	}

	public static Coroutine ItemTypeEnhances(Action<ServerApiResult> dst, long targetItemUniqueID, int enhanceTypeID)
	{
		return NetManager.inst.ExchangePacket<ItemTypeEnhancesResponse>((ItemTypeEnhancesResponse p) => dst(p.result), new ItemTypeEnhancesRequest(targetItemUniqueID, enhanceTypeID));
	}
}
