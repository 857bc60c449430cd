/*
 * Most of these static CommonApi methods wrap one server call each, for official PvP and GvG
 * tournaments, weapon slots and elements, item power-up and uneven type changes, siege alliances,
 * guild guardians and facilities, hair salon edits and the collection book. A typical method
 * builds a typed request from its arguments, sends it through NetManager.inst.ExchangePacket with
 * a matching response type, and in the reply callback passes one or two response fields to the
 * caller's dst delegate. Three methods use GameCommandApi.CallCommand with a command name and an
 * object[] of arguments instead. The methods share no state, so they can be called in any order.
 */
using System;
using System.Collections;
using UnityEngine;

public partial class CommonApi : CommonUtil
{
	/// <summary>
	/// Sends the tournament number and passes only the aff field of the reply to dst, so callers
	/// never see the rest of the response object.
	/// </summary>
	public static Coroutine OPvPGetAffTable(Action<OPvPGetAffTableData> dst, int tounNo)
	{
		OPvPGetAffTableRequest req = new OPvPGetAffTableRequest(tounNo);

		// dst is called from inside the response callback, not by this method, so when it runs
		// depends on ExchangePacket; the returned Coroutine is the one ExchangePacket gives back.
		return NetManager.inst.ExchangePacket<OPvPGetAffTableResponse>(res =>
		{
			dst(res.aff);
		}, req);
	}

	/// <summary>
	/// Only the reply's result code reaches dst; any other response data is dropped here.
	/// </summary>
	public static Coroutine OPvPFinalFirst(Action<ServerApiResult> dst, int tounNo)
	{
		OPvPFinalFirstRequest req = new OPvPFinalFirstRequest(tounNo);

		return NetManager.inst.ExchangePacket<OPvPFinalFirstResponse>(res =>
		{
			dst(res.result);
		}, req);
	}

	/// <summary>
	/// dst receives the reply's infos array as it stands, with no copy or filtering.
	/// </summary>
	public static Coroutine OPvPFriendTeaminfo(Action<OfficialPvpTeamdata[]> dst, int tounNo)
	{
		OPvPFriendTeamInfoRequest req = new OPvPFriendTeamInfoRequest(tounNo);

		return NetManager.inst.ExchangePacket<OPvPFriendTeamInfoResponse>(res =>
		{
			dst(res.infos);
		}, req);
	}

	/// <summary>
	/// Like OPvPFinalFirst, this reports only the result code for the given tournament number.
	/// </summary>
	public static Coroutine OGvGMake(Action<ServerApiResult> dst, int tounNo)
	{
		OGvGMakeRequest req = new OGvGMakeRequest(tounNo);

		return NetManager.inst.ExchangePacket<OGvGMakeResponse>(res =>
		{
			dst(res.result);
		}, req);
	}

	public static Coroutine OGvGGetAffTable(Action<OGvGGetAffTableData> dst, int tounNo)
	{
		OGvGGetAffTableRequest req = new OGvGGetAffTableRequest(tounNo);

		return NetManager.inst.ExchangePacket<OGvGGetAffTableResponse>(res =>
		{
			dst(res.aff);
		}, req);
	}

	/// <summary>
	/// For GvG this returns a single OfficialPvpTeamdata, the same type that OPvPFriendTeaminfo
	/// returns as an array.
	/// </summary>
	public static Coroutine OGvGGetGuild(Action<OfficialPvpTeamdata> dst, int tounNo)
	{
		OGvGGetGuildRequest req = new OGvGGetGuildRequest(tounNo);

		return NetManager.inst.ExchangePacket<OGvGGetGuildResponse>(res =>
		{
			dst(res.data);
		}, req);
	}

	/// <summary>
	/// tounNo and team_no are passed to the request constructor in this order. Both are int, so
	/// swapping them would still compile but would ask about a different team or tournament.
	/// </summary>
	public static Coroutine OTPvPGetNextBattleInfo(Action<TournamentData> dst, int tounNo, int team_no)
	{
		OTPvPGetNextBattleInfoRequest req = new OTPvPGetNextBattleInfoRequest(tounNo, team_no);

		return NetManager.inst.ExchangePacket<OTPvPGetNextBattleInfoResponse>(res =>
		{
			dst(res.tourInfo);
		}, req);
	}

	/// <summary>
	/// Unlike OTPvPGetNextBattleInfo, this takes no team number and uses a separate request type.
	/// Its reply is read as an OTPvPGetBattleInfoListResponse, and dst gets that reply's
	/// battleInfoList.
	/// </summary>
	public static Coroutine OTPvPGetNextBattleInfoOutSide(Action<OTPvPGetBattleInfoListResponse.BattleInfo[]> dst, int tounNo)
	{
		OTPvPGetNextBattleInfoRequestTeamOutside req = new OTPvPGetNextBattleInfoRequestTeamOutside(tounNo);

		return NetManager.inst.ExchangePacket<OTPvPGetBattleInfoListResponse>(res =>
		{
			dst(res.battleInfoList);
		}, req);
	}

	/// <summary>
	/// The four identifiers go to the request in parameter order. The three item numbers are all
	/// int, so mixing up insitem_no, removeitem_no and remove_slotitem_no compiles silently but
	/// sends different items.
	/// </summary>
	public static Coroutine WeaponSlotInstalling(Action<ServerApiResult> dst, long weapon_uid, int insitem_no, int removeitem_no, int remove_slotitem_no)
	{
		WeaponSlotInstallingRequest req = new WeaponSlotInstallingRequest(weapon_uid, insitem_no, removeitem_no, remove_slotitem_no);

		return NetManager.inst.ExchangePacket<WeaponSlotInstallingResponse>(res =>
		{
			dst(res.result);
		}, req);
	}

	/// <summary>
	/// Sends the weapon uid and the unlock item number, and reports only the result code.
	/// </summary>
	public static Coroutine WeaponSlotLockRelease(Action<ServerApiResult> dst, long weapon_uid, int slot_unlock_item_no)
	{
		WeaponSlotLockReleaseRequest req = new WeaponSlotLockReleaseRequest(weapon_uid, slot_unlock_item_no);

		return NetManager.inst.ExchangePacket<WeaponSlotLockReleaseResponse>(res =>
		{
			dst(res.result);
		}, req);
	}

	/// <summary>
	/// Same shape as WeaponElementStr, but it uses its own request and response types, so the
	/// server treats the two as separate operations.
	/// </summary>
	public static Coroutine WeaponElementAdd(Action<ServerApiResult> dst, long weapon_uid, int insitem_no)
	{
		WeaponElementAddRequest req = new WeaponElementAddRequest(weapon_uid, insitem_no);

		return NetManager.inst.ExchangePacket<WeaponElementAddResponse>(res =>
		{
			dst(res.result);
		}, req);
	}

	public static Coroutine WeaponElementStr(Action<ServerApiResult> dst, long weapon_uid, int insitem_no)
	{
		WeaponElementStrRequest req = new WeaponElementStrRequest(weapon_uid, insitem_no);

		return NetManager.inst.ExchangePacket<WeaponElementStrResponse>(res =>
		{
			dst(res.result);
		}, req);
	}

	/// <summary>
	/// Goes through GameCommandApi.CallCommand with a named command rather than a typed packet. The
	/// arguments are boxed into an object[] in the order the command reads them.
	/// </summary>
	public static Coroutine ReleaseEquipingLevelStart(Action<ServerApiResult> dst, long item_uid)
	{
		string cmd = "DismantlePowerUpItemStart";
		return GameCommandApi.CallCommand(res =>
		{
			// The first item of the raw command reply is the result code.
			dst((ServerApiResult)int.Parse(res[0]));
		}, cmd, new object[]
		{
			item_uid
		});
	}

	/// <summary>
	/// This overload picks a different command name and adds cost_item_no after item_uid. Which
	/// overload is called decides which server command runs.
	/// </summary>
	public static Coroutine ReleaseEquipingLevelStart(Action<ServerApiResult> dst, long item_uid, int cost_item_no)
	{
		string cmd = "DismantlePowerUpItemStartByItem";
		return GameCommandApi.CallCommand(res =>
		{
			// int.Parse throws FormatException if the first reply item is not integer text. A
			// parsed number that matches no ServerApiResult member is still cast without error.
			dst((ServerApiResult)int.Parse(res[0]));
		}, cmd, new object[] { item_uid, cost_item_no});
	}

	/// <summary>
	/// new_type is cast to int before boxing, so the command gets the enum's numeric value rather
	/// than an enum object.
	/// </summary>
	public static Coroutine ChangeUnevenTypeStart(Action<ServerApiResult> dst, long item_uid, UnevenType new_type)
	{
		string cmd = "ChangeUnevenTypeStart";
		return GameCommandApi.CallCommand(res =>
		{
			dst((ServerApiResult)int.Parse(res[0]));
		}, cmd, new object[] { item_uid, (int)new_type});
	}

	/// <summary>
	/// The request is built with no arguments. Only the result code comes back.
	/// </summary>
	public static Coroutine SiegeMakeAlliance(Action<ServerApiResult> dst)
	{
		SiegeMakeAllianceRequest req = new SiegeMakeAllianceRequest();

		return NetManager.inst.ExchangePacket<SiegeMakeAllianceResponse>(res =>
		{
			dst(res.result);
		}, req);
	}

	public static Coroutine SiegeRecuitFlgOnOff(Action<ServerApiResult> dst)
	{
		SiegeRecuitFlgOnOffRequest req = new SiegeRecuitFlgOnOffRequest();

		return NetManager.inst.ExchangePacket<SiegeRecuitFlgOnOffResponse>(res =>
		{
			dst(res.result);
		}, req);
	}

	/// <summary>
	/// dst receives the reply's data array of AllianceData unchanged.
	/// </summary>
	public static Coroutine SiegeGetCallForJobList(Action<AllianceData[]> dst)
	{
		SiegeGetCallForJobListRequest req = new SiegeGetCallForJobListRequest();

		return NetManager.inst.ExchangePacket<SiegeGetCallForJobListResponse>(res =>
		{
			dst(res.data);
		}, req);
	}

	/// <summary>
	/// guild_name is passed to the request as given; this method does not trim or check it.
	/// </summary>
	public static Coroutine SiegeGetCallForJobListFromName(Action<AllianceData[]> dst, string guild_name)
	{
		SiegeGetCallForJobListFromNameRequest req = new SiegeGetCallForJobListFromNameRequest(guild_name);

		return NetManager.inst.ExchangePacket<SiegeGetCallForJobListFromNameResponse>(res =>
		{
			dst(res.data);
		}, req);
	}

	public static Coroutine SiegeGetAllianceInfo(Action<AllianceData> dst, int alli_no)
	{
		SiegeGetAllianceInfoRequest req = new SiegeGetAllianceInfoRequest(alli_no);

		return NetManager.inst.ExchangePacket<SiegeGetAllianceInfoResponse>(res =>
		{
			dst(res.data);
		}, req);
	}

	/// <summary>
	/// alliance_no is the only argument sent, and dst sees only the result code.
	/// </summary>
	public static Coroutine SiegeSendApp(Action<ServerApiResult> dst, int alliance_no)
	{
		SiegeSendAppRequest req = new SiegeSendAppRequest(alliance_no);

		return NetManager.inst.ExchangePacket<SiegeSendAppResponse>(res =>
		{
			dst(res.result);
		}, req);
	}

	public static Coroutine SiegeGetAppList(Action<AllianceData[]> dst)
	{
		SiegeGetAppListRequest req = new SiegeGetAppListRequest();

		return NetManager.inst.ExchangePacket<SiegeGetAppListResponse>(res =>
		{
			dst(res.data);
		}, req);
	}

	/// <summary>
	/// ans and to_guild_no are both int and go to the request in this order, so swapping them
	/// compiles but changes the request.
	/// </summary>
	public static Coroutine SiegeAnsAppRes(Action<ServerApiResult> dst, int ans, int to_guild_no)
	{
		SiegeAnsAppResRequest req = new SiegeAnsAppResRequest(ans, to_guild_no);

		return NetManager.inst.ExchangePacket<SiegeAnsAppResResponse>(res =>
		{
			dst(res.result);
		}, req);
	}

	/// <summary>
	/// Unlike the list calls around it, dst here receives a single AllianceApp taken from res.data.
	/// </summary>
	public static Coroutine SiegeRecAppAns(Action<AllianceApp> dst)
	{
		SiegeRecAppAnsRequest req = new SiegeRecAppAnsRequest();

		return NetManager.inst.ExchangePacket<SiegeRecAppAnsResponse>(res =>
		{
			dst(res.data);
		}, req);
	}

	public static Coroutine SiegeGetAllianceGuild(Action<AllianceData[]> dst, int alli_no)
	{
		SiegeGetAllianceGuildRequest req = new SiegeGetAllianceGuildRequest(alli_no);

		return NetManager.inst.ExchangePacket<SiegeGetAllianceGuildResponse>(res =>
		{
			dst(res.data);
		}, req);
	}

	/// <summary>
	/// guild_no comes before alli_no in both the parameters and the request constructor; keep the
	/// two in step when editing.
	/// </summary>
	public static Coroutine SiegeAllianceRelease(Action<ServerApiResult> dst, int guild_no, int alli_no)
	{
		SiegeAllianceReleaseRequest req = new SiegeAllianceReleaseRequest(guild_no, alli_no);

		return NetManager.inst.ExchangePacket<SiegeAllianceReleaseResponse>(res =>
		{
			dst(res.result);
		}, req);
	}

	/// <summary>
	/// item_no, amout and guardian_no are forwarded in this order, and only the result code is
	/// returned.
	/// </summary>
	public static Coroutine GuildGuardianDelive(Action<ServerApiResult> dst, int item_no, int amout, int guardian_no)
	{
		GuildGuardianDeliveRequest req = new GuildGuardianDeliveRequest(item_no, amout, guardian_no);

		return NetManager.inst.ExchangePacket<GuildGuardianDeliveResponse>(res =>
		{
			dst(res.result);
		}, req);
	}

	public static Coroutine GuildGuardianGetDelive(Action<GuardianDeliveData[]> dst)
	{
		GuildGuardianGetDeliveRequest req = new GuildGuardianGetDeliveRequest();

		return NetManager.inst.ExchangePacket<GuildGuardianGetDeliveResponse>(res =>
		{
			dst(res.deliveData);
		}, req);
	}

	public static Coroutine GuildGuardianGet(Action<GuardianGetData> dst, int guardian_no)
	{
		GuildGuardianGetRequest req = new GuildGuardianGetRequest(guardian_no);

		return NetManager.inst.ExchangePacket<GuildGuardianGetResponse>(res =>
		{
			dst(res.data);
		}, req);
	}

	public static Coroutine GuildGuardianGetInfo(Action<GuardianData[]> dst)
	{
		GuildGuardianGetInfoRequest req = new GuildGuardianGetInfoRequest();

		return NetManager.inst.ExchangePacket<GuildGuardianGetInfoResponse>(res =>
		{
			dst(res.data);
		}, req);
	}

	public static Coroutine GuildGuardianLvUp(Action<ServerApiResult> dst, long uid)
	{
		GuildGuardianLvUpRequest req = new GuildGuardianLvUpRequest(uid);

		return NetManager.inst.ExchangePacket<GuildGuardianLvUpResponse>(res =>
		{
			dst(res.result);
		}, req);
	}

	/// <summary>
	/// The six stat values are passed positionally as mhp, atk, matk, def, mdef, cri. All are int,
	/// so a reordering compiles silently and changes which stat each value applies to.
	/// </summary>
	public static Coroutine GuildGuardianStUp(Action<ServerApiResult> dst, long uid, int mhp, int atk, int matk, int def, int mdef, int cri)
	{
		GuildGuardianStUpRequest req = new GuildGuardianStUpRequest(uid, mhp, atk, matk, def, mdef, cri);

		return NetManager.inst.ExchangePacket<GuildGuardianStUpResponse>(res =>
		{
			dst(res.result);
		}, req);
	}

	/// <summary>
	/// Sends the same six values as GuildGuardianStUp through a separate request type. dst receives
	/// both the result code and the reply's reqData string.
	/// </summary>
	public static Coroutine GuildGuardianStUpConfirm(Action<ServerApiResult, string> dst, long uid, int mhp, int atk, int matk, int def, int mdef, int cri)
	{
		GuildGuardianStUpConfirmRequest req = new GuildGuardianStUpConfirmRequest(uid, mhp, atk, matk, def, mdef, cri);

		return NetManager.inst.ExchangePacket<GuildGuardianStUpConfirmResponse>(res =>
		{
			dst(res.result, res.reqData);
		}, req);
	}

	public static Coroutine GuildGuardianFacilityUp(Action<ServerApiResult> dst, int[] item_no, int[] amout)
	{
		// The entry count sent is item_no.Length, so a null item_no throws before any request is
		// built. amout is passed through as given.
		GuildGuardianFacilityUpRequest req = new GuildGuardianFacilityUpRequest(item_no.Length, item_no, amout);

		return NetManager.inst.ExchangePacket<GuildGuardianFacilityUpResponse>(res =>
		{
			dst(res.result);
		}, req);
	}

	/// <summary>
	/// This overload adds a type array and sends the same item_no.Length count.
	/// </summary>
	public static Coroutine GuildGuardianFacilityUp(Action<ServerApiResult> dst, int[] item_no, int[] amout, int[] type)
	{
		GuildGuardianFacilityUpRequest req = new GuildGuardianFacilityUpRequest(item_no.Length, item_no, amout, type);

		return NetManager.inst.ExchangePacket<GuildGuardianFacilityUpResponse>(res =>
		{
			dst(res.result);
		}, req);
	}

	public static Coroutine GuildGuardianGetFacilityInfo(Action<FacilityData[]> dst)
	{
		GuildGuardianGetFacilityInfoRequest req = new GuildGuardianGetFacilityInfoRequest();

		return NetManager.inst.ExchangePacket<GuildGuardianGetFacilityInfoResponse>(res =>
		{
			dst(res.data);
		}, req);
	}

	public static Coroutine GuildGuardianChange(Action<ServerApiResult> dst, long uid)
	{
		GuildGuardianChangeRequest req = new GuildGuardianChangeRequest(uid);

		return NetManager.inst.ExchangePacket<GuildGuardianChangeResponse>(res =>
		{
			dst(res.result);
		}, req);
	}

	public static Coroutine GuildGuardianRelease(Action<ServerApiResult> dst, long uid)
	{
		GuildGuardianReleaseRequest req = new GuildGuardianReleaseRequest(uid);

		return NetManager.inst.ExchangePacket<GuildGuardianReleaseResponse>(res =>
		{
			dst(res.result);
		}, req);
	}

	/// <summary>
	/// uid and obj_id are forwarded together; dst gets only the result code.
	/// </summary>
	public static Coroutine GuildGuardianRebirth(Action<ServerApiResult> dst, long uid, int obj_id)
	{
		GuildGuardianRebirthRequest req = new GuildGuardianRebirthRequest(uid, obj_id);

		return NetManager.inst.ExchangePacket<GuildGuardianRebirthResponse>(res =>
		{
			dst(res.result);
		}, req);
	}

	/// <summary>
	/// Takes an alliance number, while GuildGuardianGetInfoLAllAlli below takes none. Both deliver
	/// a GuardianData array.
	/// </summary>
	public static Coroutine GuildGuardianGetInfoLAlli(Action<GuardianData[]> dst, int alliance_no)
	{
		GuildGuardianGetInfoLAlliRequest req = new GuildGuardianGetInfoLAlliRequest(alliance_no);

		return NetManager.inst.ExchangePacket<GuildGuardianGetInfoLAlliResponse>(res =>
		{
			dst(res.data);
		}, req);
	}

	public static Coroutine GuildGuardianGetInfoLAllAlli(Action<GuardianData[]> dst)
	{
		GuildGuardianGetInfoLAllAllianceRequest req = new GuildGuardianGetInfoLAllAllianceRequest();

		return NetManager.inst.ExchangePacket<GuildGuardianGetInfoLAllAllianceResponse>(res =>
		{
			dst(res.data);
		}, req);
	}

	public static Coroutine HairSalonStart(Action<HairSalonStartResponse.Lineup> dst)
	{
		return null;
	}

	/// <summary>
	/// This overload sends false for useMakeupStone. It matches calling the next overload with that
	/// flag set to false.
	/// </summary>
	public static Coroutine HairSalonModify(Action<ServerApiResult> dst, ushort hairType, byte hairColor, byte skinColor, short faceType)
	{
		HairSalonModifyRequest req = new HairSalonModifyRequest(hairType, hairColor, skinColor, faceType, false);

		return NetManager.inst.ExchangePacket<HairSalonModifyResponse>(res =>
		{
			dst(res.result);
		}, req);
	}

	public static Coroutine HairSalonModify(Action<ServerApiResult> dst, ushort hairType, byte hairColor, byte skinColor, short faceType, bool useMakeupStone)
	{
		HairSalonModifyRequest req = new HairSalonModifyRequest(hairType, hairColor, skinColor, faceType, useMakeupStone);

		return NetManager.inst.ExchangePacket<HairSalonModifyResponse>(res =>
		{
			dst(res.result);
		}, req);
	}

	/// <summary>
	/// dst gets the reply's info object for the target item uid.
	/// </summary>
	public static Coroutine CollectBookAnalyze(Action<CollectBookAnalyzeResponse.Info> dst, long target_item_uid)
	{
		CollectBookAnalyzeRequest req = new CollectBookAnalyzeRequest(target_item_uid);

		return NetManager.inst.ExchangePacket<CollectBookAnalyzeResponse>(res =>
		{
			dst(res.info);
		}, req);
	}

	/// <summary>
	/// list_start and limit are paging values sent to the server. Because limit is a byte, a single
	/// call can ask for at most 255 entries.
	/// </summary>
	public static Coroutine CollectBookGetDisplayList(Action<CollectBookDisplayListResponse.CollectBookItemInfo[]> dst, int target_character_id, int list_start, byte limit)
	{
		CollectBookDisplayListRequest req = new CollectBookDisplayListRequest(target_character_id, list_start, limit);

		return NetManager.inst.ExchangePacket<CollectBookDisplayListResponse>(res =>
		{
			dst(res.infoS);
		}, req);
	}

	public static Coroutine CollectBookGetDisplayListShort(Action<CollectBookDisplayListShortResponse.CollectBookItemInfo[]> dst, int target_character_id, int list_start, byte limit)
	{
		// This call and the dialog variant below send identical requests for the same arguments.
		var req = new CollectBookDisplayListShortRequest(target_character_id, list_start, limit);
		return NetManager.inst.ExchangePacket<CollectBookDisplayListShortResponse>(res =>
		{
			dst(res.infoS);
		}, req);
	}

	public static Coroutine CollectBookGetDisplayListShort_WaitDialog(Action<CollectBookDisplayListShortResponse.CollectBookItemInfo[]> dst, Action cancel, int target_character_id, int list_start, byte limit)
	{
		// Uses ExchangePacketWithDialog and hands cancel to it. The request is built inline with
		// the same arguments as the non-dialog version.
		return NetManager.inst.ExchangePacketWithDialog<CollectBookDisplayListShortResponse>(res =>
		{
			dst(res.infoS);
		}, cancel, new CollectBookDisplayListShortRequest(target_character_id, list_start, limit));
	}

	/// <summary>
	/// The permission value uses the type nested in CollectBookPermissionGetResponse, so setting
	/// and reading share one value type.
	/// </summary>
	public static Coroutine CollectBookPermissionSet(Action<ServerApiResult> dst, CollectBookPermissionGetResponse.AccessPermission permission)
	{
		CollectBookPermissionSetRequest req = new CollectBookPermissionSetRequest(permission);

		return NetManager.inst.ExchangePacket<CollectBookPermissionSetResponse>(res =>
		{
			dst(res.result);
		}, req);
	}

	/// <summary>
	/// dst receives the result code together with the info field, so callers can check the code
	/// before using the permission.
	/// </summary>
	public static Coroutine CollectBookPermissionGet(Action<ServerApiResult, CollectBookPermissionGetResponse.AccessPermission> dst, int target_character_id)
	{
		CollectBookPermissionGetRequest req = new CollectBookPermissionGetRequest(target_character_id);

		return NetManager.inst.ExchangePacket<CollectBookPermissionGetResponse>(res =>
		{
			dst(res.result, res.info);
		}, req);
	}

	/// <summary>
	/// paper_uid and target_item_id are sent together; only the result code comes back.
	/// </summary>
	public static Coroutine CollectBookRegisterPaper(Action<ServerApiResult> dst, long paper_uid, int target_item_id)
	{
		CollectBookRegisterPaperRequest req = new CollectBookRegisterPaperRequest(paper_uid, target_item_id);

		return NetManager.inst.ExchangePacket<CollectBookRegisterPaperResponse>(res =>
		{
			dst(res.result);
		}, req);
	}

	/// <summary>
	/// dst gets both the result code and the reply's item_id for the registered paper uid.
	/// </summary>
	public static Coroutine CollectBookGetPaperRegisteredId(Action<ServerApiResult, int> dst, long registered_paper_uid)
	{
		CollectBookGetPaperResisteredIdRequest req = new CollectBookGetPaperResisteredIdRequest(registered_paper_uid);

		return NetManager.inst.ExchangePacket<CollectBookGetPaperResisteredIdResponse>(res =>
		{
			dst(res.result, res.item_id);
		}, req);
	}
}
