/*
 * Client-side wrappers for server calls covering mail, guild styles, quests, achievements,
 * adventure-point healing, migration, server time, job storage, dungeons, skill boosts, trades,
 * creation bonuses and official PvP teams. They use two transports. NetManager.inst.ExchangePacket
 * sends a typed request packet and hands the typed response to a delegate.
 * GameCommandApi.CallCommand sends a command constant with loose arguments and gets a string array
 * back, which the delegate parses with Convert or int.Parse. Most methods return the Coroutine so
 * callers can yield on it, and the caller's callback runs from inside the response delegate. The
 * RequestCommand methods return void and give no reply.
 */
using System;
using System.Collections;
using UnityEngine;
using static GameCommandConsts;

public partial class CommonApi : CommonUtil
{
	/// <summary>
	/// Sends 0 as the amount. The callback receives only the response's result code, never the rest
	/// of the response.
	/// </summary>
	public static Coroutine MailGainItemStart(Action<ServerApiResult> dst, MailGroup group, long id, bool to_garage)
	{
		return NetManager.inst.ExchangePacket<MailGainItemResponse>(delegate (MailGainItemResponse res)
		{
			dst(res.result);
		}, new MailGainItemRequest(group, id, 0, to_garage));
	}

	/// <summary>
	/// Identical to the overload above, except that the caller's amount is sent instead of 0.
	/// </summary>
	public static Coroutine MailGainItemStart(Action<ServerApiResult> dst, MailGroup group, long id, int amount, bool to_garage)
	{
		return NetManager.inst.ExchangePacket<MailGainItemResponse>(delegate (MailGainItemResponse res)
		{
			dst(res.result);
		}, new MailGainItemRequest(group, id, amount, to_garage));
	}

	/// <summary>
	/// Although it shares the name, this overload sends a MailModifyRequest and not a gain request.
	/// Overload resolution matters here. MailGainItemStart(dst, group, id, true) binds to the bool
	/// to_garage overload, because bool is an exact match. MailGainItemStart(dst, group, id) binds
	/// here, and sends both flags as null.
	/// </summary>
	public static Coroutine MailGainItemStart(Action<ServerApiResult> dst, MailGroup group, long id, bool? protected_flg = default(bool?), bool? already_flg = default(bool?))
	{
		return NetManager.inst.ExchangePacket<MailModifyResponse>(delegate (MailModifyResponse res)
		{
			dst(res.result);
		}, new MailModifyRequest(group, id, protected_flg, already_flg));
	}

	/// <summary>
	/// The whole response goes to the callback, so the caller reads its fields itself.
	/// </summary>
	public static Coroutine GuildStyleUseStart(Action<GuildStyleUseResponse> dst, int _style_no, int _day)
	{
		return NetManager.inst.ExchangePacket<GuildStyleUseResponse>(delegate (GuildStyleUseResponse res)
		{
			dst(res);
		}, new GuildStyleUseRequest(_style_no, _day));
	}

	public static Coroutine GuildStyleListStart(Action<GuildStyleListResponse> dst)
	{
		return NetManager.inst.ExchangePacket<GuildStyleListResponse>(delegate (GuildStyleListResponse res)
		{
			dst(res);
		}, new GuildStyleListRequest());
	}

	/// <summary>
	/// A command reply is a string array. The first field must exist and be an integer, or
	/// Convert.ToInt32 or the index throws inside the delegate.
	/// </summary>
	public static Coroutine GuildStyleCancelStart(Action<int> _dst, int _style_no)
	{
		return GameCommandApi.CallCommand(delegate (string[] result)
		{
			_dst(Convert.ToInt32(result[0]));
		}, GSCC_STYLE_CANCEL, _style_no);
	}

	/// <summary>
	/// The reply must hold at least four fields, in order: two ints, then two floats.
	/// Convert.ToSingle(string) parses with the current culture, so the decimal separator the
	/// server sends must match it.
	/// </summary>
	public static Coroutine GuildStyleUseCheckStart(Action<int, int, float, float> _dst, int _style_effect)
	{
		return GameCommandApi.CallCommand(delegate (string[] result)
		{
			int arg = Convert.ToInt32(result[0]);
			int arg2 = Convert.ToInt32(result[1]);
			float arg3 = Convert.ToSingle(result[2]);
			float arg4 = Convert.ToSingle(result[3]);
			_dst(arg, arg2, arg3, arg4);
		}, GSCC_STYLE_USE_CHECK, _style_effect);
	}

	/// <summary>
	/// Fire-and-forget: only the map number is sent, and no reply reaches the caller.
	/// </summary>
	public static void MapchangeRandomPos(int map_no)
	{
		GameCommandApi.RequestCommand(JOIN_COMMUNITY, map_no);
	}

	public static void MapchangeRandomPos(int map_no, Vector3 pos)
	{
		// The position goes out as three separate float arguments in x, y, z order, under a
		// different command from the map-only overload.
		GameCommandApi.RequestCommand(WARP_COMMUNITY, map_no, pos.x, pos.y, pos.z);
	}

	public static Coroutine ShopCourseAffectStart(Action<ServerApiResult> dst)
	{
		return NetManager.inst.ExchangePacket<ShopCourseAffectResponse>(delegate (ShopCourseAffectResponse res)
		{
			dst(res.result);
		}, new ShopCourseAffectRequest());
	}

	public static Coroutine QuestAcceptStart(Action<int> _dst, int _quest_id, bool _cache_upate)
	{
		return GameCommandApi.CallCommand(delegate (string[] result)
		{
			// The quest manager is told about the accept before _dst runs, so the callback already
			// sees the updated quest state. This happens only when the code equals
			// GAMEAPIRESULT_OK. _cache_upate is sent as 1 or 0.
			if (Convert.ToInt32(result[0]) == (int)ServerApiResult.GAMEAPIRESULT_OK) GameSystem.inst.questManager.OnAcceptQuest(_quest_id);
			_dst(Convert.ToInt32(result[0]));
		}, QUEST_ACCEPT, _quest_id, _cache_upate ? 1 : 0);
	}

	public static Coroutine QuestAcceptReserveStart(Action<int> _dst, int _quest_id, bool _cache_upate)
	{
		return GameCommandApi.CallCommand(delegate (string[] result)
		{
			// Unlike QuestAcceptStart, a successful reserve does not notify the quest manager.
			// Only the code is forwarded.
			_dst(Convert.ToInt32(result[0]));
		}, QUEST_RESERVE_ACCEPT, _quest_id, _cache_upate ? 1 : 0);
	}

	public static Coroutine QuestStopStart(Action<int> _dst, int _quest_id, bool _cache_upate)
	{
		return GameCommandApi.CallCommand(delegate (string[] result)
		{
			// Mirrors QuestAcceptStart: on an OK code, OnStopQuest runs before the callback.
			if (Convert.ToInt32(result[0]) == (int)ServerApiResult.GAMEAPIRESULT_OK) GameSystem.inst.questManager.OnStopQuest(_quest_id);
			_dst(Convert.ToInt32(result[0]));
		}, QUEST_STOP, _quest_id, _cache_upate ? 1 : 0);
	}

	public static Coroutine QuestRandomAutoAcceptStart(Action<QuestRandomAutoAcceptResponse> dst, int trigger_quest_id, bool cache_update)
	{
		return NetManager.inst.ExchangePacket<QuestRandomAutoAcceptResponse>(delegate (QuestRandomAutoAcceptResponse result)
		{
			dst(result);
		}, new QuestRandomAutoAcceptRequest(trigger_quest_id, cache_update));
	}

	public static Coroutine QuestFinishStart(Action<QuestFinishResponse> _dst, int _quest_id, long[] _finishItemSelect, bool _useOpenItem, int campaignId)
	{
		return NetManager.inst.ExchangePacket<QuestFinishResponse>(delegate (QuestFinishResponse result)
		{
			// The item selection array and the flags pass into the request unchanged. This wrapper
			// does no validation.
			_dst(result);
		}, new QuestFinishRequest(_quest_id, _finishItemSelect, _useOpenItem, campaignId));
	}

	public static Coroutine QuestClearReserveStart(Action<QuestClearReserveResponse> _dst, int _quest_id)
	{
		return NetManager.inst.ExchangePacket<QuestClearReserveResponse>(delegate (QuestClearReserveResponse result)
		{
			_dst(result);
		}, new QuestClearReserveRequest(_quest_id));
	}

	public static Coroutine QuestWorldItemSendStart(Action<QuestWorldItemSendResponse> _dst, int _quest_id, QuestUtilInfo.WorldItemSendInfo[] _sendInfo)
	{
		return NetManager.inst.ExchangePacket<QuestWorldItemSendResponse>(delegate (QuestWorldItemSendResponse result)
		{
			_dst(result);
		}, new QuestWorldItemSendRequest(_quest_id, _sendInfo));
	}

	public static Coroutine QuestAcceptListStart(Action<QuestAcceptListResponse> _dst)
	{
		return NetManager.inst.ExchangePacket<QuestAcceptListResponse>(delegate (QuestAcceptListResponse result)
		{
			_dst(result);
		}, new QuestAcceptListRequest());
	}

	public static Coroutine QuestClearListStart(Action<QuestClearListResponse> _dst)
	{
		return NetManager.inst.ExchangePacket<QuestClearListResponse>(delegate (QuestClearListResponse result)
		{
			_dst(result);
		}, new QuestClearListRequest());
	}

	public static Coroutine QuestClearListStart_WaitDialog(Action<QuestClearListResponse> _dst, Action cancel)
	{
		// Same request as QuestClearListStart, but sent through ExchangePacketWithDialog, which
		// also receives the caller's cancel action.
		return NetManager.inst.ExchangePacketWithDialog<QuestClearListResponse>(delegate (QuestClearListResponse result)
		{
			_dst(result);
		}, cancel, new QuestClearListRequest());
	}

	public static Coroutine QuestClearCheckStart(Action<int> _dst, int _quest_id)
	{
		// Single-quest form of the clear check. The first reply field is returned as an int.
		return GameCommandApi.CallCommand(delegate (string[] result)
		{
			_dst(Convert.ToInt32(result[0]));
		}, QUEST_CLEAR_CHECK, _quest_id);
	}

	public static Coroutine QuestClearCheckStart(Action<int> _dst, int _quest_id1, int _quest_id2)
	{
		return GameCommandApi.CallCommand(delegate (string[] result)
		{
			// Sends both quest ids as two arguments of the same QUEST_CLEAR_CHECK command.
			_dst(Convert.ToInt32(result[0]));
		}, QUEST_CLEAR_CHECK, _quest_id1, _quest_id2);
	}

	public static Coroutine AchiveAccountListGetStart(Action<AchieveClearInfo[], AchieveStatus[]> _dst)
	{
		return NetManager.inst.ExchangePacket<AchiveAccountListResponse>(delegate (AchiveAccountListResponse result)
		{
			// Unpacks the response into two separate callback arguments, the clear list and the
			// status list.
			_dst(result.clearS, result.statusS);
		}, new AchiveAccountListRequest());
	}

	public static Coroutine GetRecentAppendedSendMail(Action<int> dst)
	{
		return GameCommandApi.CallCommand(delegate (string[] result)
		{
			dst(Convert.ToInt32(result[0]));
		}, MAIL_GET_RECENT_APPENDED);
	}

	/// <summary>
	/// The result code of a game command's reply (its first field).
	/// </summary>
	private static ServerApiResult GetServerApiResult(string[] result)
	{
		// int.Parse throws on a non-numeric field. The enum cast does not check the value, so an
		// unknown code reaches callers as an undefined ServerApiResult.
		return (ServerApiResult)int.Parse(result[0]);
	}

	public static Coroutine HealAdventurePoint(Action<ServerApiResult> dst, int cost_item_no, int cost_item_amount)
	{
		// Uses CHARA_HEAL_ITEM with only the item number and amount.
		return GameCommandApi.CallCommand(delegate (string[] result)
		{
			dst(GetServerApiResult(result));
		}, CHARA_HEAL_ITEM, cost_item_no, cost_item_amount);
	}

	public static Coroutine HealAdventurePoint(Action<ServerApiResult> dst, int cost_item_no, int cost_item_amount, bool ignore_lock)
	{
		return GameCommandApi.CallCommand(delegate (string[] result)
		{
			// Uses a different command, CHARA_HEAL_ITEM_USE, with ignore_lock appended as 1 or 0.
			dst(GetServerApiResult(result));
		}, CHARA_HEAL_ITEM_USE, cost_item_no, cost_item_amount, ignore_lock ? 1 : 0);
	}

	/// <summary>
	/// The response handler ignores the response body. The callback always gets GAMEAPIRESULT_OK
	/// once any MigrationResponse arrives.
	/// </summary>
	public static Coroutine MigrationStart(Action<ServerApiResult> dst, string migration_code, string src_garnorex_id)
	{
		return NetManager.inst.ExchangePacket<MigrationResponse>(delegate
		{
			dst(ServerApiResult.GAMEAPIRESULT_OK);
		}, new MigrationRequest(migration_code, src_garnorex_id));
	}

	/// <summary>
	/// This is a plain IEnumerator, so the caller must run it with StartCoroutine. The server's
	/// version is the text of the version file beside the settings; the callback runs once, with
	/// null when the file cannot be read.
	/// </summary>
	public  static IEnumerator GetServerVersionInfo(Action<string> callback)
	{
		string version = null;
		// version is captured by the lambda. It stays null unless the load reports no error and
		// returns text.
		yield return WWWUtil.LoadWWW((string error, string text) =>
		{
			if (error == null && text != null)
			{
				// Trim removes surrounding whitespace, such as a trailing newline in the file.
				version = text.Trim();
			}
		}, "http://" + GameConstants.WebAPIHttpHost + "setting/ServerVersion.txt", null, null, 30f, 1);
		// This line runs only after the yielded load has finished, so the callback sees whatever
		// the lambda stored.
		callback(version);
	}

	public static Coroutine GetServerTime(Action<DateTime> dst)
	{
		return GameCommandApi.CallCommand(delegate (string[] result)
		{
			// Convert.ToDateTime parses with the current culture and returns a local or
			// unspecified time. ToUniversalTime treats both as local. For example, "12:00" parsed
			// on a device at UTC+9 becomes 03:00 UTC.
			dst(Convert.ToDateTime(result[0]).ToUniversalTime());
		}, GET_SERVER_TIME);
	}

	public static Coroutine GetServerTimeOnLocale(Action<DateTime> dst)
	{
		return GameCommandApi.CallCommand(delegate (string[] result)
		{
			// No time-zone conversion is done; the parsed value is handed over as it is.
			dst(Convert.ToDateTime(result[0]));
		}, GET_SERVER_TIME_ON_LOCALE);
	}

	public static void SetServerSessionTimeOut(int time)
	{
		// The timeout is sent as a string, unlike the integer arguments of the other commands.
		GameCommandApi.RequestCommand(SET_SERVER_SESSION_TIMEOUT, time.ToString());
	}

	public static void XigncodeEnable()
	{
		// Sends the command with no arguments and expects no reply.
		GameCommandApi.RequestCommand(XIGNCODE_ENABLE);
	}

	public static Coroutine ModifyJobStrageInfo(Action<ServerApiResult> dst, int job_no, int master_skillitem_no)
	{
		return NetManager.inst.ExchangePacket<JobModifyResponse>(delegate (JobModifyResponse res)
		{
			// Only the result code is forwarded. The job and skill item numbers are sent as given.
			dst(res.result);
		}, new JobModifyRequest(job_no, master_skillitem_no));
	}

	public static Coroutine GetJobStrageList(Action<JobStrageRespons.JobStrageInfo[]> dst)
	{
		return NetManager.inst.ExchangePacket<JobStrageRespons>(delegate (JobStrageRespons result)
		{
			// Only the infoS array reaches the callback, not the response object.
			dst(result.infoS);
		}, new JobStrageRequest());
	}

	public static Coroutine DungeonGetClearListStart(Action<DungeonClearInfo[]> dst)
	{
		return NetManager.inst.ExchangePacket<DungeonClearListResponsePacket>(delegate (DungeonClearListResponsePacket response)
		{
			dst(response.infoS);
		}, new DungeonClearListRequest());
	}

	public static Coroutine DungeonGetClearListStart_WaitDialog(Action<DungeonClearInfo[]> dst, Action cancel)
	{
		// Dialog variant of DungeonGetClearListStart. The cancel action is passed to
		// ExchangePacketWithDialog.
		return NetManager.inst.ExchangePacketWithDialog<DungeonClearListResponsePacket>(delegate (DungeonClearListResponsePacket response)
		{
			dst(response.infoS);
		}, cancel, new DungeonClearListRequest());
	}

	public static Coroutine LiberationJobStart(Action<ServerApiResult> dst, int job_no)
	{
		return GameCommandApi.CallCommand(delegate (string[] result)
		{
			// Shares the reply parsing in GetServerApiResult with the stone variant below. The two
			// differ only in the command constant.
			dst(GetServerApiResult(result));
		}, JOB_LIBERATION_JOB, job_no);
	}

	public static Coroutine LiberationJobStoneStart(Action<ServerApiResult> dst, int job_no)
	{
		return GameCommandApi.CallCommand(delegate (string[] result)
		{
			dst(GetServerApiResult(result));
		}, JOB_LIBERATION_JOB_STONE, job_no);
	}

	public static Coroutine RenameSelfStart(Action<ServerApiResult> dst, int player_no, string new_name)
	{
		return GameCommandApi.CallCommand(delegate (string[] result)
		{
			// The new name is passed as a raw command argument; no checks are made here.
			dst(GetServerApiResult(result));
		}, CHARA_CHANGE_NAME_SELF, player_no, new_name);
	}

	public static Coroutine SkillBoostGetListStart( Action< SkillBoostInfo[] > dst )
    {
        return NetManager.inst.ExchangePacket<SkillBoostListResponsePacket>( 
            delegate( SkillBoostListResponsePacket response )
            {
                // Only SkillBoostArray is passed on.
                dst( response.SkillBoostArray );
            },
            new SkillBoostListRequestPacket()
        );
    }

	public static Coroutine SkillBoostUseStart(Action<SkillBoostUseResponsePacket> dst, int skillItemNo)
	{
		return NetManager.inst.ExchangePacket<SkillBoostUseResponsePacket>(delegate (SkillBoostUseResponsePacket response)
		{
			dst(response);
		}, new SkillBoostUseRequestPacket(skillItemNo));
	}

    public static Coroutine TradeFirstUploadStart(Action<ServerApiResult> dst, int limit_player_no, bool from_garage, int pay_money, MinimumItemInfo[] pay_itemS)
    {
        // Delegates to the full overload with null premium uids.
        return TradeFirstUploadStart(dst, limit_player_no, from_garage, pay_money, pay_itemS, null);
    }

	public static Coroutine TradeFirstUploadStart(Action<ServerApiResult> dst, int limit_player_no, bool from_garage, int pay_money, MinimumItemInfo[] pay_itemS, long[] pay_premium_uidS)
	{
		return NetManager.inst.ExchangePacket<TradeUploadResponse>(delegate (TradeUploadResponse response)
		{
			dst(response.result);
		}, new TradeUploadRequest(0L, limit_player_no, from_garage, pay_money, pay_itemS, pay_premium_uidS));
	}

    public static Coroutine TradeResponseUploadStart(Action<ServerApiResult> dst, long target_display_no, bool from_garage, int pay_money, MinimumItemInfo[] pay_itemS)
    {
        // Delegates to the full overload with null premium uids.
        return TradeResponseUploadStart(dst, target_display_no, from_garage, pay_money, pay_itemS, null);
    }

	public static Coroutine TradeResponseUploadStart(Action<ServerApiResult> dst, long target_display_no, bool from_garage, int pay_money, MinimumItemInfo[] pay_itemS, long[] pay_premium_uidS)
	{
		return NetManager.inst.ExchangePacket<TradeUploadResponse>(delegate (TradeUploadResponse response)
		{
			dst(response.result);
		}, new TradeUploadRequest(target_display_no, 0, from_garage, pay_money, pay_itemS, pay_premium_uidS));
	}

	public static Coroutine TradeDownloaddStart(Action<ServerApiResult> dst, long display_no, long exchange_display_no, bool to_garage)
	{
		return NetManager.inst.ExchangePacket<TradeDownloadResponse>(delegate (TradeDownloadResponse response)
		{
			dst(response.result);
		}, new TradeDownloadRequest(display_no, exchange_display_no, to_garage));
	}

	public static Coroutine TradeExchangeStart(Action<ServerApiResult> dst, long display_no, long exchange_display_no)
	{
		return NetManager.inst.ExchangePacket<TradeExchangeResponse>(delegate (TradeExchangeResponse response)
		{
			dst(response.result);
		}, new TradeExchangeRequest(display_no, exchange_display_no));
	}

	public static Coroutine TradeListStart(Action<TradeListResponse.TradeDisplayInfo[], bool> dst, TradeListRequest.ListType type, long[] option_display_noS)
	{
		return NetManager.inst.ExchangePacket<TradeListResponse>(delegate (TradeListResponse response)
		{
			// The first two request arguments are fixed at 0 and 100 rather than taken from the
			// caller. The callback gets the list and the is_max flag.
			dst(response.trade_list, response.is_max);
		}, new TradeListRequest(0, 100, type, option_display_noS));
	}

	public static Coroutine TradeGetDailyUpCountStart(Action<int, int> dst)
	{
		return GameCommandApi.CallCommand(delegate (string[] ret)
		{
			// The reply must carry at least two integer fields. They are passed to the callback in
			// reply order.
			dst(Convert.ToInt32(ret[0]), Convert.ToInt32(ret[1]));
		}, TRADE_COUNT_TODAY);
	}

	public static Coroutine TradeRefuseStart(Action<ServerApiResult> dst, long display_no)
	{
		return NetManager.inst.ExchangePacket<TradeExchangeResponse>(delegate (TradeExchangeResponse response)
		{
			// Reuses TradeExchangeRequest with display_no in both positions. That pairing is the
			// only thing telling it apart from TradeExchangeStart with two different numbers.
			dst(response.result);
		}, new TradeExchangeRequest(display_no, display_no));
	}

	public static Coroutine GetCreationBonusStart(Action<int, int> dst)
	{
		return GameCommandApi.CallCommand(delegate (string[] result)
		{
			// Same two-integer reply shape as TradeGetDailyUpCountStart, from a different command.
			dst(Convert.ToInt32(result[0]), Convert.ToInt32(result[1]));
		}, CREATION_BONUS_GET);
	}

	public static Coroutine GetCreationBonusListStart(Action<CreationBonusInfo[]> dst)
	{
		return GameCommandApi.CallCommand(delegate (string[] result)
		{
			// Each result field is one bonus: its recipe number and its rest time in seconds,
			// joined by a comma. An empty result yields an empty array, not null.
			CreationBonusInfo[] bonuses = new CreationBonusInfo[result.Length];
			for (int i = 0; i < result.Length; i++)
			{
				CreationBonusInfo creationBonusInfo = bonuses[i] = new CreationBonusInfo();
				// Each field must contain a comma, or field[1] throws. For example, "12,3600"
				// gives recipe_no 12 and a rest_time of one hour.
				string[] field = result[i].Split(',');
				creationBonusInfo.recipe_no = Convert.ToInt32(field[0]);
				creationBonusInfo.rest_time = TimeSpan.FromSeconds(Convert.ToInt32(field[1]));
			}
			dst(bonuses);
		}, CREATION_BONUS_LIST);
	}

	public static Coroutine GetCreationBonusListStart_WaitDialog(Action<CreationBonusInfo[]> dst, Action cancel)
	{
		return GameCommandApi.CallCommand_WaitDialog(delegate (string[] result)
		{
			// Duplicates the parsing in GetCreationBonusListStart, so any change to the field
			// format must be made in both places. This version goes through CallCommand_WaitDialog
			// with the cancel action.
			CreationBonusInfo[] bonuses = new CreationBonusInfo[result.Length];
			for (int i = 0; i < result.Length; i++)
			{
				CreationBonusInfo creationBonusInfo = bonuses[i] = new CreationBonusInfo();
				string[] field = result[i].Split(',');
				creationBonusInfo.recipe_no = Convert.ToInt32(field[0]);
				creationBonusInfo.rest_time = TimeSpan.FromSeconds(Convert.ToInt32(field[1]));
			}
			dst(bonuses);
		}, cancel, CREATION_BONUS_LIST);
	}

	public static Coroutine MakeOfficialPvPTeam(Action<ServerApiResult> dst, string name, int tounNo)
	{
		return NetManager.inst.ExchangePacket<OffisialPvPMakeTeamResponse>(delegate (OffisialPvPMakeTeamResponse res)
		{
			// The team name and tournament number go into the entry request. Only the result code
			// returns.
			dst(res.result);
		}, new OfficialPvPTeamEntryRequestPacket(name, tounNo));
	}

	public static Coroutine OPvPRecruitFlgOnOff(Action<ServerApiResult> dst, int tounNo)
	{
		return NetManager.inst.ExchangePacket<OffisialPvPRecuitFlgOnOffResponse>(delegate (OffisialPvPRecuitFlgOnOffResponse res)
		{
			// Sends only the tournament number. Any on/off state is not set by the caller here.
			dst(res.result);
		}, new OfficialPvPRecruitOnOffRequestPacket(tounNo));
	}

	public static Coroutine OPvPGetTeamInfo(Action<OfficialPvpTeamdata> dst, int tounNo, int teamNo)
	{
		return NetManager.inst.ExchangePacket<OffisialPvPGetTeaminfoResponse>(delegate (OffisialPvPGetTeaminfoResponse res)
		{
			// Despite the plural name, infoS here is a single OfficialPvpTeamdata and not an
			// array.
			dst(res.infoS);
		}, new OPvPGetTeamInfoRequest(tounNo, teamNo));
	}

	public static Coroutine OPvPGetCallForJob(Action<OfficialPvpTeamdata[]> dst, int tounNo)
	{
		return NetManager.inst.ExchangePacket<OPvPGetCallForJobListResponse>(delegate (OPvPGetCallForJobListResponse res)
		{
			// Returns the team array from the response for the given tournament.
			dst(res.infoS);
		}, new OPvPGetCallForJobRequest(tounNo));
	}

	public static Coroutine OPvPApplication(Action<ServerApiResult> dst, int teamNo, int tounNo)
	{
		return NetManager.inst.ExchangePacket<OPvPAppResponse>(delegate (OPvPAppResponse res)
		{
			// Arguments are passed in teamNo, tounNo order, the reverse of most methods in this
			// group.
			dst(res.result);
		}, new OPvPAppRequest(teamNo, tounNo));
	}

	public static Coroutine OPvPRecApplist(Action<OfficialPvpAppData[]> dst, int tounNo)
	{
		return NetManager.inst.ExchangePacket<OPvPappListResponse>(delegate (OPvPappListResponse res)
		{
			// Returns the application list array for the tournament.
			dst(res.infoS);
		}, new OPvPGetAppListRequest(tounNo));
	}

	public static Coroutine OPvPAppResSend(Action<ServerApiResult> dst, int charNo, int res, int tounNo)
	{
		return NetManager.inst.ExchangePacket<OPvPAppResSendResponse>(delegate (OPvPAppResSendResponse _res)
		{
			// The lambda parameter is named _res because res is already the int answer being sent.
			dst(_res.result);
		}, new OPvPAnsAppResultSendRequest(charNo, res, tounNo));
	}

	public static Coroutine OPvPRecAppAns(Action<OfficialPvPAppRecData> dst, int tounNo)
	{
		return NetManager.inst.ExchangePacket<OPvPRecAppResponse>(delegate (OPvPRecAppResponse res)
		{
			// Forwards the response's data object rather than a result code.
			dst(res.data);
		}, new OfficialPvPRecAppAnsRequest(tounNo));
	}

	public static Coroutine OPvPGetMemberinfo(Action<OfficialPvPteamMemberData[]> dst, int tounNo)
	{
		return NetManager.inst.ExchangePacket<OPvPTeamMemberInfoResponse>(delegate (OPvPTeamMemberInfoResponse res)
		{
			// Tournament-only form. The overload below adds a team number to the request.
			dst(res.infoS);
		}, new OPvPTeamMemberRequest(tounNo));
	}

	public static Coroutine OPvPGetMemberinfo(Action<OfficialPvPteamMemberData[]> dst, int tounNo, int teamNo)
	{
		return NetManager.inst.ExchangePacket<OPvPTeamMemberInfoResponse>(delegate (OPvPTeamMemberInfoResponse res)
		{
			// Same response type as the overload above, with teamNo added to the request.
			dst(res.infoS);
		}, new OPvPTeamMemberRequest(tounNo, teamNo));
	}

	public static Coroutine OPvPSecession(Action<ServerApiResult> dst, string teamName, int tounNo)
	{
		return NetManager.inst.ExchangePacket<OPvPSecessionResponse>(delegate (OPvPSecessionResponse res)
		{
			// The team name and tournament number are sent. Only the result code returns.
			dst(res.result);
		}, new OPvPSecessionRequest(teamName, tounNo));
	}

	public static Coroutine OPvPForcedSecession(Action<ServerApiResult> dst, string teamName, int char_no, string charName, int tounNo)
	{
		return NetManager.inst.ExchangePacket<OPvPForcedSecessionResponse>(delegate (OPvPForcedSecessionResponse res)
		{
			// The character is identified by both number and name in the request, alongside the
			// team name and tournament.
			dst(res.result);
		}, new OPvPForcedSecessionRequest(teamName, char_no, charName, tounNo));
	}
}
