/*
 * Wraps server requests for room-based modes (PvP, official PvP, mission, evolution dungeon,
 * special defeat quest, world boss, technical battle) plus a local asset cache keyed by an encoded
 * file name. Nearly every request method follows one pattern: it builds a request object, hands it
 * to NetManager.inst.ExchangePacket with a typed response packet, and returns the Coroutine from
 * that call. The caller's callback is invoked from the response delegate with one or two fields
 * picked out of the packet. The cache helpers work as a pair: WriteCacheInStorage stores bytes
 * under a name made by ConversionFileName and records a version in CommonProperties, and
 * ReadCacheInStorage opens a WWW on a path built from a format string.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public partial class CommonApi : CommonUtil
{
	/// <summary>
	/// Turns a resource path into a name built only from alphatable characters, five input bits per
	/// output character. First a fixed substring is stripped, then the remaining UTF-8 bytes are
	/// read most significant bit first. Each slot takes a value from 0 to 31, so only the first 32
	/// alphatable entries are ever indexed. The same input always gives the same name, which is
	/// what lets the cache writer find an existing file again.
	/// </summary>
	public static string ConversionFileName(string fileName)
	{
		byte[] bytes = Encoding.UTF8.GetBytes(fileName.Replace(global::Module.gxl<string>(1711728121u), string.Empty));
		// Example: "ab" is 2 bytes, so 16 bits, giving 16 / 5 + 1 = 4 slots; the last slot holds
		// one real bit and four zero padding bits. When the bit count is a multiple of five (5
		// bytes is 40 bits, so 9 slots), the extra slot stays 0 and adds a trailing alphatable[0].
		// An empty string still yields one slot and therefore one character.
		int bitCount = bytes.Length * 8;
		byte[] slots = new byte[bitCount / 5 + 1];
		for (int i = 0; i < bitCount; i++)
		{
			// Input bit i is bit (7 - i % 8) of byte i / 8, counted from the top. It is ORed into
			// position (4 - i % 5) of slot i / 5, so both sides fill from the high bit down. The
			// shift binds after the subtraction, so the code shifts by (4 - i % 5). The slots
			// start at zero, so the OR only ever sets bits.
			slots[i / 5] |= (byte)(((bytes[i / 8] >> 7 - i % 8) & 1) << 4 - i % 5);
		}
		char[] chars = new char[slots.Length];
		int slot = 0;
		while (slot < slots.Length)
		{
			// Each slot value becomes one character; output length always equals slots.Length.
			chars[slot] = CommonApi.alphatable[slots[slot]];
			slot++;
		}
		return new string(chars);
	}
	/// <summary>
	/// Saves a downloaded WWW body to persistent storage under the encoded name and records version
	/// as the cached version of resourcePath. The version bookkeeping is keyed by the raw
	/// resourcePath, while the file on disk uses the encoded name.
	/// </summary>
	public static void WriteCacheInStorage(UnityEngine.WWW obj, string resourcePath, int version)
	{
		string path = Application.persistentDataPath + CommonApi.ASSET_SAVE_PATH + CommonApi.ConversionFileName(resourcePath);
		// The write is skipped only when both conditions hold: the recorded version matches and
		// the file is present. A matching version with a deleted file, or an existing file with a
		// different version, leads to a rewrite.
		if (CommonProperties.CacheBinaryVersion(resourcePath) == version && File.Exists(path))
		{
			return;
		}
		// Creates the target directory first, because File.WriteAllBytes does not create missing
		// directories.
		string directory = Path.GetDirectoryName(path);
		if (!Directory.Exists(directory))
		{
			Directory.CreateDirectory(directory);
		}
		try
		{
			// The version is recorded only after WriteAllBytes returns. If the write throws, the
			// exception is caught, the stored version stays as it was, and the next call tries
			// again.
			File.WriteAllBytes(path, obj.bytes);
			CommonProperties.SetCacheBinaryVersion(resourcePath, version);
		}
		catch (Exception)
		{
		}
	}
	/// <summary>
	/// Returns a WWW that starts loading from a location built by formatting persistentDataPath,
	/// ASSET_SAVE_PATH and resourcePath into a constant template. The caller must wait for the WWW
	/// to finish before reading its contents.
	/// </summary>
	public static UnityEngine.WWW ReadCacheInStorage(string resourcePath)
	{
		string url = string.Format(global::Module.gxl<string>(351262197u), Application.persistentDataPath, CommonApi.ASSET_SAVE_PATH, resourcePath);
		return new UnityEngine.WWW(url);
	}
	/// <summary>
	/// Creates a PvP room. The trailing request fields are sent as false and zeros, and roomName is
	/// passed through as given.
	/// </summary>
	public static Coroutine PvpMakeRoomStart(Action<ServerApiResult> dst, int map_no, int maximum_jon, int timeLimit_sec, int waitTime_sec, string comment, string password, FieldVsRule rule, int rule_option, int id, int limit_lv_min, int limit_lv_max, bool inspection_ok, PvRuleElement.TeamType teamType, bool countMode, int limit_rein_min, int limit_rein_max, string roomName)
	{
		// ExchangePacket sends the request and later calls the delegate with the typed response.
		// Only res.result is handed to dst, so callers learn success or failure but receive no
		// room data here.
		return NetManager.inst.ExchangePacket<PvpMakeRoomResponsePacket>(delegate (PvpMakeRoomResponsePacket res)
		{
			dst(res.result);
		}, new PvpMakeRoomRequest(map_no, maximum_jon, timeLimit_sec, waitTime_sec, comment, password, rule, rule_option, PvpRoomMode.Pvp, id, limit_lv_min, limit_lv_max, inspection_ok, teamType, countMode, limit_rein_min, limit_rein_max, roomName, false, 0, 0, 0));
	}
	/// <summary>
	/// Creates an official PvP room. tournament_no fills the same request slot that
	/// PvpMakeRoomStart uses for id, and inspection_ok is fixed to true. The team type is fixed to
	/// FREE, count mode is off, the reinforcement limits are 0 and -1, and the room name is empty.
	/// </summary>
	public static Coroutine OfficialPvpMakeRoomStart(Action<ServerApiResult> dst, int map_no, int maximum_jon, int timeLimit_sec, int waitTime_sec, string comment, string password, FieldVsRule rule, int rule_option, int tournament_no, int limit_lv_min, int limit_lv_max)
	{
		return NetManager.inst.ExchangePacket<PvpMakeRoomResponsePacket>(delegate (PvpMakeRoomResponsePacket res)
		{
			dst(res.result);
		}, new PvpMakeRoomRequest(map_no, maximum_jon, timeLimit_sec, waitTime_sec, comment, password, rule, rule_option, PvpRoomMode.Officialpvp, tournament_no, limit_lv_min, limit_lv_max, true, PvRuleElement.TeamType.FREE, false, 0, -1, string.Empty, false, 0, 0, 0));
	}
	/// <summary>
	/// Room list acquisition
	/// </summary>
	public static Coroutine PvpListRoomStart(Action<long, PvpRoomInfo[]> dst, int serch_organize_type, PvRuleElement.TeamType search_teamType, bool is_count_mode)
	{
		// The list request is built with the inspection flag off and the Pvp room mode. The
		// callback receives the response's waitTime together with its room array.
		return NetManager.inst.ExchangePacket<PvpListRoomResponsePacket>(delegate (PvpListRoomResponsePacket res)
		{
			dst(res.waitTime, res.rooms);
		}, new PvpListRequest(false, serch_organize_type, PvpRoomMode.Pvp, search_teamType, is_count_mode));
	}
	/// <summary>
	/// 部屋の一覧の絞り込み.
	/// </summary>
	public enum GET_ROOM_LIST_FLAG
	{
		/// <summary>ルールで絞り込まない.</summary>
		NonRuule,
	}
	/// <summary>
	/// Room list acquisition, not narrowed by rule: on a sport server the sport rooms
	/// (SportApi.ListRoomStart), elsewhere the PvP rooms.
	/// </summary>
	public static Coroutine PvpGetRoomList(GET_ROOM_LIST_FLAG flag, Action<long, PvpRoomInfo[]> dst)
	{
		// Chooses the backend from the current server's group number. On a sport server the
		// request goes through SportApi instead of the PvP list request below. The flag argument
		// does not change which request is sent.
		if (GameConstants.IsSportServer(ServerInfo.currentServerInfo.serverGroupNo))
		{
			return SportApi.ListRoomStart(dst);
		}
		return PvpListRoomStart(dst);
	}
	/// <summary>
	/// Room list acquisition
	/// </summary>
	public static Coroutine PvpListRoomStart(Action<long, PvpRoomInfo[]> dst)
	{
		// Requests every team type (SEACH_ALL) with search type 0 and count mode off, which makes
		// this the unfiltered form of the three-argument overload above.
		return NetManager.inst.ExchangePacket<PvpListRoomResponsePacket>(delegate (PvpListRoomResponsePacket res)
		{
			dst(res.waitTime, res.rooms);
		}, new PvpListRequest(false, 0, PvpRoomMode.Pvp, PvRuleElement.TeamType.SEACH_ALL, false));
	}
	/// <summary>
	/// Room list acquisition
	/// </summary>
	public static Coroutine OfficialPvpListRoomStart(Action<long, PvpRoomInfo[]> dst, int serch_organize_type, int touNo)
	{
		// Uses the PvpListRequest overload that takes a tournament number instead of a team type
		// and count mode, with the inspection flag fixed to false.
		return NetManager.inst.ExchangePacket<PvpListRoomResponsePacket>(delegate (PvpListRoomResponsePacket res)
		{
			dst(res.waitTime, res.rooms);
		}, new PvpListRequest(false, serch_organize_type, PvpRoomMode.Officialpvp, touNo));
	}
	/// <summary>
	/// Room list acquisition
	/// </summary>
	public static Coroutine OfficialPvpListRoomStart(Action<long, PvpRoomInfo[]> dst, bool is_inspection, int serch_organize_type, int touNo)
	{
		// The same as the previous overload except that the caller supplies the inspection flag.
		return NetManager.inst.ExchangePacket<PvpListRoomResponsePacket>(delegate (PvpListRoomResponsePacket res)
		{
			dst(res.waitTime, res.rooms);
		}, new PvpListRequest(is_inspection, serch_organize_type, PvpRoomMode.Officialpvp, touNo));
	}
	/// <summary>
	/// Room detailed information acquisition
	/// </summary>
	public static Coroutine PvpGetRoomDetailStart(Action<PvpRoomDetailInfo?> dst, long room_uid)
	{
		// dst receives a nullable PvpRoomDetailInfo straight from res.data, so callers must handle
		// a response that carries no detail.
		return NetManager.inst.ExchangePacket<PvpRoomDetailResponsePacket>(delegate (PvpRoomDetailResponsePacket res)
		{
			dst(res.data);
		}, new PvpRoomDetailRequest(room_uid));
	}
	/// <summary>
	/// Room detailed information acquisition
	/// </summary>
	public static Coroutine PvpGetRoomDetailStart(Action<PvpRoomDetailInfo?> dst)
	{
		// Sends 0 as the room uid instead of a caller-supplied one; otherwise the request matches
		// the overload above.
		return NetManager.inst.ExchangePacket<PvpRoomDetailResponsePacket>(delegate (PvpRoomDetailResponsePacket res)
		{
			dst(res.data);
		}, new PvpRoomDetailRequest(0L));
	}
	/// <summary>
	/// Room reservation
	/// </summary>
	public static Coroutine PvpReserveStart(Action<ServerApiResult> dst, long room_uid)
	{
		// This overload passes on only the result code. The overload below sends the same
		// PvpReserveRequest but hands the whole response packet to the caller.
		return NetManager.inst.ExchangePacket<PvpReserveResponsePacket>(delegate (PvpReserveResponsePacket res)
		{
			dst(res.result);
		}, new PvpReserveRequest(room_uid));
	}
	/// <summary>
	/// Room reservation
	/// </summary>
	public static Coroutine PvpReserveStart(Action<PvpReserveResponsePacket> dst, long room_uid)
	{
		return NetManager.inst.ExchangePacket<PvpReserveResponsePacket>(delegate (PvpReserveResponsePacket res)
		{
			dst(res);
		}, new PvpReserveRequest(room_uid));
	}
	/// <summary>
	/// Room player details information acquisition
	/// </summary>
	public static Coroutine PvpGetRoomPlayerDetailStart(Action<PvpRoomPalyerInfo[]> dst)
	{
		// Like the uid-less detail request, this sends 0 as the room uid.
		return NetManager.inst.ExchangePacket<PvpRoomPlayerDetailResponsePacket>(delegate (PvpRoomPlayerDetailResponsePacket res)
		{
			dst(res.data);
		}, new PvpRoomPlayerDetailRequest(0L));
	}
	/// <summary>
	/// Room reservation cancellation
	/// </summary>
	public static Coroutine PvpCancelStart(Action<ServerApiResult> dst, long room_uid)
	{
		// Cancels with a PvpReserveCancelRequest; the response type is PvpCancelResponsePacket,
		// and only its result is forwarded.
		return NetManager.inst.ExchangePacket<PvpCancelResponsePacket>(delegate (PvpCancelResponsePacket res)
		{
			dst(res.result);
		}, new PvpReserveCancelRequest(room_uid));
	}
	/// <summary>
	/// Enter the room
	/// </summary>
	public static void PvpEnterMap(long room_uid)
	{
		// Unlike the other methods this one sends a game command and returns nothing, so it has no
		// callback. The argument is 2100000000 plus room_uid truncated to int. The sum fits in an
		// int only while the truncated uid is at most 47483647; above that, C#'s default unchecked
		// arithmetic wraps it to a negative number.
		GameCommandApi.RequestCommand(global::Module.gxp<string>(528262789u), new object[]
		{
			2100000000 + (int)room_uid
		});
	}
	/// <summary>
	/// Force start
	/// </summary>
	public static Coroutine PvpForceStart(Action<ServerApiResult> dst)
	{
		// Sends 0 as the request's uid argument and reports only the result code.
		return NetManager.inst.ExchangePacket<PvpForceStartResponsePacket>(delegate (PvpForceStartResponsePacket res)
		{
			dst(res.result);
		}, new PvpForceStartRequest(0L));
	}
	/// <summary>
	/// GET PvP Totalranking
	/// </summary>
	public static Coroutine PvpGetTotalRankingStart(Action<PvpTotalRanking[]> dst, PvpTotalRankingCorse corse)
	{
		// The three PvpGetTotalRankingStart overloads differ only in how many request arguments
		// they pass: course, then tournament number, then feature number. Each one forwards
		// res.rankings unchanged.
		return NetManager.inst.ExchangePacket<PvpTotalRankingResponsePacket>(delegate (PvpTotalRankingResponsePacket res)
		{
			dst(res.rankings);
		}, new PvpTotalRankingRequest(corse));
	}
	/// <summary>
	/// GET PvP Totalranking
	/// </summary>
	public static Coroutine PvpGetTotalRankingStart(Action<PvpTotalRanking[]> dst, PvpTotalRankingCorse corse, int touNo)
	{
		return NetManager.inst.ExchangePacket<PvpTotalRankingResponsePacket>(delegate (PvpTotalRankingResponsePacket res)
		{
			dst(res.rankings);
		}, new PvpTotalRankingRequest(corse, touNo));
	}
	/// <summary>
	/// GET PvP Totalranking
	/// </summary>
	public static Coroutine PvpGetTotalRankingStart(Action<PvpTotalRanking[]> dst, PvpTotalRankingCorse corse, int touNo, int featureNo)
	{
		return NetManager.inst.ExchangePacket<PvpTotalRankingResponsePacket>(delegate (PvpTotalRankingResponsePacket res)
		{
			dst(res.rankings);
		}, new PvpTotalRankingRequest(corse, touNo, featureNo));
	}
	/// <summary>
	/// GET PvP Totalranking
	/// </summary>
	public static Coroutine PvpGetLastWeekTotalRankingStart(Action<PvpTotalRanking[]> dst, PvpTotalRankingCorse corse, int touNo, int featureNo)
	{
		// Identical to the four-argument overload above except for the trailing true passed to
		// PvpTotalRankingRequest, which the method name ties to last week's data.
		return NetManager.inst.ExchangePacket<PvpTotalRankingResponsePacket>(delegate (PvpTotalRankingResponsePacket res)
		{
			dst(res.rankings);
		}, new PvpTotalRankingRequest(corse, touNo, featureNo, true));
	}
	/// <summary>
	/// Acquisition of inspection rankings
	/// </summary>
	public static Coroutine GetInspectionRankingStart(Action<InspectionRankingBoardOrderResponsePacket.RankingData[]> dst)
	{
		return NetManager.inst.ExchangePacket<InspectionRankingBoardOrderResponsePacket>(delegate (InspectionRankingBoardOrderResponsePacket res)
		{
			dst(res.rankingInfo);
		}, new InspectionRankingBoardOrderRequestPacket());
	}
	/// <summary>
	/// Acquisition of inspection mission-specific rankings
	/// </summary>
	public static Coroutine GetMyInspectionRankingStart(Action<int, string, int> dst, int characterNo)
	{
		// The callback receives three separate values from the response, in this order: rank,
		// character name and the inspection value.
		return NetManager.inst.ExchangePacket<InspectionRankingBoardMyRankResponsePacket>(delegate (InspectionRankingBoardMyRankResponsePacket res)
		{
			dst(res.rank, res.characterName, res.inspection);
		}, new InspectionRankingBoardMyRankRequestPacket(characterNo));
	}
	/// <summary>
	/// Sub-mob room list acquisition
	/// </summary>
	public static Coroutine MissionListRoomStart(Action<long, PvpRoomInfo[]> dst, int serch_organize_type)
	{
		// The same list request shape as the PvP list, with the Mission room mode and all team
		// types.
		return NetManager.inst.ExchangePacket<PvpListRoomResponsePacket>(delegate (PvpListRoomResponsePacket res)
		{
			dst(res.waitTime, res.rooms);
		}, new PvpListRequest(false, serch_organize_type, PvpRoomMode.Mission, PvRuleElement.TeamType.SEACH_ALL, false));
	}
	/// <summary>
	/// Sub-mob clear list acquisition
	/// </summary>
	public static Coroutine MissionGetClearListStart(Action<MissionClearInfo[]> dst)
	{
		return NetManager.inst.ExchangePacket<MissionClearListResponsePacket>(delegate (MissionClearListResponsePacket res)
		{
			dst(res.infoS);
		}, new MissionClearListRequest());
	}
	/// <summary>
	/// GET Sub-mob ranking (1Personrankand)
	/// </summary>
	public static Coroutine MissionGetTotalSingleRankingStart(Action<MissionTotalRankingSingle[]> dst, int mission_no)
	{
		// The three MissionGetTotal*RankingStart methods send the same MissionTotalRankingRequest
		// and differ only in which response array they forward: single_dataS, guild_dataS or
		// party_dataS.
		return NetManager.inst.ExchangePacket<MissionTotalRankingResponsePacket>(delegate (MissionTotalRankingResponsePacket res)
		{
			dst(res.single_dataS);
		}, new MissionTotalRankingRequest(mission_no));
	}
	/// <summary>
	/// GET Sub-mob ranking (Guildrankand)
	/// </summary>
	public static Coroutine MissionGetTotalGuildRankingStart(Action<MissionTotalRankingGuild[]> dst, int mission_no)
	{
		return NetManager.inst.ExchangePacket<MissionTotalRankingResponsePacket>(delegate (MissionTotalRankingResponsePacket res)
		{
			dst(res.guild_dataS);
		}, new MissionTotalRankingRequest(mission_no));
	}
	/// <summary>
	/// GET Sub-mob ranking (Partyrankand)
	/// </summary>
	public static Coroutine MissionGetTotalPartyRankingStart(Action<MissionTotalRankingParty[]> dst, int mission_no)
	{
		return NetManager.inst.ExchangePacket<MissionTotalRankingResponsePacket>(delegate (MissionTotalRankingResponsePacket res)
		{
			dst(res.party_dataS);
		}, new MissionTotalRankingRequest(mission_no));
	}
	/// <summary>
	/// Acquisition of highest scores by sub-mob (1 person score ranking)
	/// </summary>
	public static Coroutine MissionGetBestRankingListSingleStart(Action<MissionBestRankingInfo[]> dst)
	{
		// The request argument selects the ranking category; per the summaries, 1 is single, 2 is
		// party and 3 is guild in these three methods.
		return NetManager.inst.ExchangePacket<MissionBestRankingListResponsePacket>(delegate (MissionBestRankingListResponsePacket res)
		{
			dst(res.infoS);
		}, new MissionBestRankingListRequest(1));
	}
	/// <summary>
	/// Acquisition of highest scores by sub-mob (Partyscore ranking)
	/// </summary>
	public static Coroutine MissionGetBestRankingListPartyStart(Action<MissionBestRankingInfo[]> dst)
	{
		return NetManager.inst.ExchangePacket<MissionBestRankingListResponsePacket>(delegate (MissionBestRankingListResponsePacket res)
		{
			dst(res.infoS);
		}, new MissionBestRankingListRequest(2));
	}
	/// <summary>
	/// Acquisition of highest scores by sub-mob (Guildscore ranking)
	/// </summary>
	public static Coroutine MissionGetBestRankingListGuildStart(Action<MissionBestRankingInfo[]> dst)
	{
		return NetManager.inst.ExchangePacket<MissionBestRankingListResponsePacket>(delegate (MissionBestRankingListResponsePacket res)
		{
			dst(res.infoS);
		}, new MissionBestRankingListRequest(3));
	}
	/// <summary>
	/// Evolution Dungeon Room Rondemake
	/// </summary>
	public static Coroutine EvolutionDungeonMakeRoomStart(Action<ServerApiResult> dst, int map_no, int maximum_jon, int timeLimit_sec, int waitTime_sec, string comment, string password, FieldVsRule rule, int rule_option, int mission_no, int limit_lv_min, int limit_lv_max)
	{
		// Creates a room in EvolutionDungeon mode. mission_no goes in the id slot, and the
		// remaining request fields use the same fixed defaults as OfficialPvpMakeRoomStart, except
		// that inspection is off.
		return NetManager.inst.ExchangePacket<PvpMakeRoomResponsePacket>(delegate (PvpMakeRoomResponsePacket res)
		{
			dst(res.result);
		}, new PvpMakeRoomRequest(map_no, maximum_jon, timeLimit_sec, waitTime_sec, comment, password, rule, rule_option, PvpRoomMode.EvolutionDungeon, mission_no, limit_lv_min, limit_lv_max, false, PvRuleElement.TeamType.FREE, false, 0, -1, string.Empty, false, 0, 0, 0));
	}
	/// <summary>
	/// Evolution Dungeon Room Listand
	/// </summary>
	public static Coroutine EvolutionDungeonListRoomStart(Action<long, PvpRoomInfo[]> dst, int serch_organize_type)
	{
		return NetManager.inst.ExchangePacket<PvpListRoomResponsePacket>(delegate (PvpListRoomResponsePacket res)
		{
			dst(res.waitTime, res.rooms);
		}, new PvpListRequest(false, serch_organize_type, PvpRoomMode.EvolutionDungeon, PvRuleElement.TeamType.SEACH_ALL, false));
	}
	/// <summary>
	/// Evolution Dungeon Room Listand
	/// </summary>
	public static Coroutine EvolutionDungeonListRoomStart_WaitDialog(Action<long, PvpRoomInfo[]> dst, Action cancel, int serch_organize_type)
	{
		// The same request as EvolutionDungeonListRoomStart, but sent through
		// ExchangePacketWithDialog, which also takes the caller's cancel action alongside the
		// response delegate.
		return NetManager.inst.ExchangePacketWithDialog<PvpListRoomResponsePacket>(delegate (PvpListRoomResponsePacket res)
		{
			dst(res.waitTime, res.rooms);
		}, cancel, new PvpListRequest(false, serch_organize_type, PvpRoomMode.EvolutionDungeon, PvRuleElement.TeamType.SEACH_ALL, false));
	}
	/// <summary>
	/// Special defeat quest room rondemake
	/// </summary>
	public static Coroutine SpecialDefeatQuestMakeRoomStart(Action<ServerApiResult, MapApiResult> dst, int map_no, int maximum_jon, int timeLimit_sec, int waitTime_sec, string comment, string password, FieldVsRule rule, int rule_option, int mission_no, int limit_lv_min, int limit_lv_max)
	{
		// Unlike the PvP and dungeon create methods, this forwards both res.result and
		// res.map_result to the caller.
		return NetManager.inst.ExchangePacket<PvpMakeRoomResponsePacket>(delegate (PvpMakeRoomResponsePacket res)
		{
			dst(res.result, res.map_result);
		}, new PvpMakeRoomRequest(map_no, maximum_jon, timeLimit_sec, waitTime_sec, comment, password, rule, rule_option, PvpRoomMode.SPECIAL_DEFEAT_QUEST, mission_no, limit_lv_min, limit_lv_max, false, PvRuleElement.TeamType.FREE, false, 0, -1, string.Empty, false, 0, 0, 0));
	}
	/// <summary>
	/// Special defeat quest room list
	/// </summary>
	public static Coroutine SpecialDefeatQuestListRoomStart(Action<long, PvpRoomInfo[]> dst, int serch_organize_type)
	{
		return NetManager.inst.ExchangePacket<PvpListRoomResponsePacket>(delegate (PvpListRoomResponsePacket res)
		{
			dst(res.waitTime, res.rooms);
		}, new PvpListRequest(false, serch_organize_type, PvpRoomMode.SPECIAL_DEFEAT_QUEST, PvRuleElement.TeamType.SEACH_ALL, false));
	}
	/// <summary>
	/// World boss quest room rondemake
	/// </summary>
	public static Coroutine WorldBossQuestMakeRoomStart(Action<ServerApiResult, MapApiResult> dst, int map_no, int maximum_jon, int timeLimit_sec, int waitTime_sec, string comment, string password, FieldVsRule rule, int rule_option, int mission_no, int limit_lv_min, int limit_lv_max)
	{
		// Built the same way as the special defeat quest create method, but with the
		// WorldBossQuest mode; both result codes are forwarded.
		return NetManager.inst.ExchangePacket<PvpMakeRoomResponsePacket>(delegate (PvpMakeRoomResponsePacket res)
		{
			dst(res.result, res.map_result);
		}, new PvpMakeRoomRequest(map_no, maximum_jon, timeLimit_sec, waitTime_sec, comment, password, rule, rule_option, PvpRoomMode.WorldBossQuest, mission_no, limit_lv_min, limit_lv_max, false, PvRuleElement.TeamType.FREE, false, 0, -1, string.Empty, false, 0, 0, 0));
	}
	/// <summary>
	/// World boss quest room list
	/// </summary>
	public static Coroutine WorldBossQuestListRoomStart(Action<long, PvpRoomInfo[]> dst, int serch_organize_type)
	{
		// Lists rooms in WorldBossQuest mode with search type serch_organize_type and all team
		// types.
		return NetManager.inst.ExchangePacket<PvpListRoomResponsePacket>(delegate (PvpListRoomResponsePacket res)
		{
			dst(res.waitTime, res.rooms);
		}, new PvpListRequest(false, serch_organize_type, PvpRoomMode.WorldBossQuest, PvRuleElement.TeamType.SEACH_ALL, false));
	}
	/// <summary>
	/// Creates a technical battle room with the rule fixed to TECHNICAL_BATTLE and rule option 0.
	/// It uses the PvpMakeRoomRequest overload whose later positions carry the party-only and
	/// guild-only flags, the reinforcement range, the campaign id and the combat range. The other
	/// create methods fill those positions with a room name and zeros instead.
	/// </summary>
	public static Coroutine TechnicalBattleMakeRoomStart(Action<ServerApiResult> dst, int map_no, int maximum_jon, int timeLimit_sec, int waitTime_sec, string comment, string password, int mission_no, int limit_lv_min, int limit_lv_max, bool partyOnly, bool isGuildOnly, int limit_rein_min, int limit_rein_max, int campaignId, int combatMin, int combatMax)
	{
		return NetManager.inst.ExchangePacket<PvpMakeRoomResponsePacket>(delegate (PvpMakeRoomResponsePacket res)
		{
			dst(res.result);
		}, new PvpMakeRoomRequest(map_no, maximum_jon, timeLimit_sec, waitTime_sec, comment, password, FieldVsRule.TECHNICAL_BATTLE, 0, PvpRoomMode.TechnicalBattle, mission_no, limit_lv_min, limit_lv_max, false, PvRuleElement.TeamType.FREE, false, partyOnly, isGuildOnly, limit_rein_min, limit_rein_max, campaignId, combatMin, combatMax));
	}
	/// <summary>
	/// Technical battle room list
	/// </summary>
	public static Coroutine TechnicalBattleListRoomStart(Action<long, PvpRoomInfo[]> dst, int serch_organize_type)
	{
		// Lists rooms in TechnicalBattle mode with search type serch_organize_type and all team
		// types.
		return NetManager.inst.ExchangePacket<PvpListRoomResponsePacket>(delegate (PvpListRoomResponsePacket res)
		{
			dst(res.waitTime, res.rooms);
		}, new PvpListRequest(false, serch_organize_type, PvpRoomMode.TechnicalBattle, PvRuleElement.TeamType.SEACH_ALL, false));
	}
	/// <summary>
	/// Direct test --Get battle results
	/// </summary>
	public static Coroutine TechnicalBattleGetResultStart(Action<TechnicalBattleResult> dst)
	{
		// Takes no arguments and forwards res.info, a single TechnicalBattleResult rather than an
		// array.
		return NetManager.inst.ExchangePacket<TechnicalBattleResultResponsePacket>(delegate (TechnicalBattleResultResponsePacket res)
		{
			dst(res.info);
		}, new TechnicalBattleResultRequestPacket());
	}
	/// <summary>
	/// Direct test --Get Clear List
	/// </summary>
	public static Coroutine TechnicalBattleClearListStart(Action<TechnicalBattleClearInfo[]> dst)
	{
		return NetManager.inst.ExchangePacket<TechnicalBattleClearListResponsePacket>(delegate (TechnicalBattleClearListResponsePacket res)
		{
			dst(res.infoS);
		}, new TechnicalBattleClearListRequestPacket());
	}
	/// <summary>
	/// Get GET technique battle ranking (single)
	/// </summary>
	public static Coroutine TechnicalBattleGetSingleRankingStart(Action<TechnicalBattleRankingSingle[]> dst, int tech_id)
	{
		// The single and multi ranking methods send the identical request (tech_id, false) and
		// differ only in whether single_dataS or multi_dataS is forwarded.
		return NetManager.inst.ExchangePacket<TechnicalBattleRankingResponsePacket>(delegate (TechnicalBattleRankingResponsePacket res)
		{
			dst(res.single_dataS);
		}, new TechnicalBattleRankingRequestPacket(tech_id, false));
	}
	/// <summary>
	/// Get GET technique battle ranking (multi)
	/// </summary>
	public static Coroutine TechnicalBattleGetMultiRankingStart(Action<TechnicalBattleRankingMulti[]> dst, int tech_id)
	{
		return NetManager.inst.ExchangePacket<TechnicalBattleRankingResponsePacket>(delegate (TechnicalBattleRankingResponsePacket res)
		{
			dst(res.multi_dataS);
		}, new TechnicalBattleRankingRequestPacket(tech_id, false));
	}
	/// <summary>
	/// Get GET technique battle ranking (guild)
	/// </summary>
	public static Coroutine TechnicalBattleGetGuildRankingStart(Action<TechnicalBattleRankingGuild[]> dst, int tech_id, bool isLastWeek)
	{
		// Only this guild variant lets the caller choose isLastWeek. The single-ranking last-week
		// data comes from the separate method at the end of this class.
		return NetManager.inst.ExchangePacket<TechnicalBattleRankingResponsePacket>(delegate (TechnicalBattleRankingResponsePacket res)
		{
			dst(res.guild_dataS);
		}, new TechnicalBattleRankingRequestPacket(tech_id, isLastWeek));
	}
	/// <summary>
	/// Acquisition of technical battle high score (1 person score ranking)
	/// </summary>
	public static Coroutine TechnicalBattleGetSingleBestRankingListStart(Action<TechnicalBattleBestRankingInfo[]> dst)
	{
		return NetManager.inst.ExchangePacket<TechnicalBattleBestRankingListResponsePacket>(delegate (TechnicalBattleBestRankingListResponsePacket res)
		{
			// The first request argument selects the category (1 single, 2 multi, 3 guild in these
			// methods), and the second is the last-week flag. Only the guild variant exposes that
			// flag.
			dst(res.infoS);
		}, new TechnicalBattleBestRankingListRequest(1, false));
	}
	/// <summary>
	/// Acquisition of technical battle high score (greeting score ranking)
	/// </summary>
	public static Coroutine TechnicalBattleGetMultiBestRankingListStart(Action<TechnicalBattleBestRankingInfo[]> dst)
	{
		return NetManager.inst.ExchangePacket<TechnicalBattleBestRankingListResponsePacket>(delegate (TechnicalBattleBestRankingListResponsePacket res)
		{
			dst(res.infoS);
		}, new TechnicalBattleBestRankingListRequest(2, false));
	}
	/// <summary>
	/// Acquisition of technical battle high score (Guild's score ranking)
	/// </summary>
	public static Coroutine TechnicalBattleGetGuildBestRankingListStart(Action<TechnicalBattleBestRankingInfo[]> dst, bool isLastWeek)
	{
		return NetManager.inst.ExchangePacket<TechnicalBattleBestRankingListResponsePacket>(delegate (TechnicalBattleBestRankingListResponsePacket res)
		{
			dst(res.infoS);
		}, new TechnicalBattleBestRankingListRequest(3, isLastWeek));
	}
	/// <summary>
	/// GET GET technique battle ranking (single)
	/// </summary>
	public static Coroutine TechnicalBattleGetLastWeekSingleRankingStart(Action<TechnicalBattleRankingSingle[]> dst, int tech_id)
	{
		// The same request as TechnicalBattleGetSingleRankingStart with the last-week flag set to
		// true; single_dataS is forwarded.
		return NetManager.inst.ExchangePacket<TechnicalBattleRankingResponsePacket>(delegate (TechnicalBattleRankingResponsePacket res)
		{
			dst(res.single_dataS);
		}, new TechnicalBattleRankingRequestPacket(tech_id, true));
	}
}
