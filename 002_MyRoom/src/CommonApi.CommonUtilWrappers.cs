/*
 * Wraps CommonUtil and NetManager server requests so that callers get back one field, a result
 * code or the whole response through a single callback. Most methods start one request and pass
 * its response on from the completion delegate. The coroutine methods instead yield on their
 * requests in order and call their callback once, after the last one completes.
 * UpdatePageOfShortcutPageMax also lowers the stored shortcut page limits, both in PlayerPrefs and
 * on the live ShortCutManager instance.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public partial class CommonApi : CommonUtil
{
	/// <summary>
	/// Gets the shortcut page count through the callback form of LoadShortcutPage, then lowers the
	/// normal and emotion page limits so that neither is above that count. A limit already at or
	/// below the count is left alone and not written again.
	/// </summary>
	public static void UpdatePageOfShortcutPageMax(Action<int> dst)
	{
		LoadShortcutPage(delegate(int ret)
		{
			// Example: ret 3 and a stored normal limit of 5 gives 3 < 5, so the limit becomes 3,
			// is saved under the normal key and is set on the manager. A stored limit of 2 would
			// stay 2.
			int normalPageMax = LoadShortcutPage();
			if (ret < normalPageMax)
			{
				normalPageMax = ret;
				PlayerPrefs.SetInt("ShortCutManager.NormalShortCutPageMax", normalPageMax);
				// The PlayerPrefs write always happens once the limit is lowered. Without a
				// manager instance, only the saved value changes.
				if (ShortCutManager.m_inst != null)
				{
					ShortCutManager.m_inst.NormalShortCutPageMax = normalPageMax;
				}
			}
			// The emotion limit is compared with the same ret, separately from the normal limit.
			int emotionPageMax = LoadEmotionShortcutPage();
			if (ret < emotionPageMax)
			{
				emotionPageMax = ret;
				PlayerPrefs.SetInt("ShortCutManager.EmoShortCutPageMax", emotionPageMax);
				if (ShortCutManager.m_inst != null)
				{
					ShortCutManager.m_inst.EmoShortCutPageMax = emotionPageMax;
				}
			}
			// Only the normal limit, clamped or not, is passed back. The emotion limit is not
			// reported.
			dst(normalPageMax);
		});
	}

	/// <summary>
	/// Coroutine that waits for the main player's profile request and reports its release_enabled
	/// flag. If the profile callback never runs, false is reported.
	/// </summary>
	public static IEnumerator<object> GetCharacterProfileCo(Action<bool> dst)
	{
		bool isRelease = false;
		yield return CommonUtil.GetCharacterProfileStart(delegate(GetCharacterProfileRespons.CharacterProfileInfo profile)
		{
			isRelease = profile.release_enabled;
		}, NetManager.inst.mainPlayer.playerNo);
		dst(isRelease);
	}

	/// <summary>
	/// Coroutine that applies the avatar again from server data. It fetches the equipment list
	/// first, then the inventory, then runs SetAvatarTask on PlayerController and waits for it
	/// before calling dst.
	/// </summary>
	public static IEnumerator<object> GetEquipInventoryc(Action dst)
	{
		// Without a player controller, nothing is requested and dst is never called.
		if (PlayerController.inst == null)
		{
			yield break;
		}
		EquipListResponsePacket equip_response = null;
		InventoryListResponsePacket.Bag[] bag_items = null;
		yield return CommonUtil.GetEquipList(delegate(EquipListResponsePacket list)
		{
			equip_response = list;
		});
		yield return CommonUtil.GetInventoryItemListStart(delegate(InventoryListResponsePacket list)
		{
			bag_items = list.inBag;
		});
		// Started through PlayerController's own StartCoroutine and yielded on, so dst runs only
		// after the avatar task ends. If either request callback did not run, its null value is
		// what gets passed.
		yield return PlayerController.inst.StartCoroutine(AvatarUtil.SetAvatarTask(PlayerController.inst, equip_response, bag_items));
		dst();
	}

	/// <summary>
	/// Passes on only the result code of the crystallize request, which is always sent with the
	/// same two-element int array.
	/// </summary>
	public static void LoadCrystalCaseList(Action<ServerApiResult> dst)
	{
		CommonUtil.CrystalCaseCrystallizeStart(delegate(CrystalCaseCrystallizeResponse obj)
		{
			dst(obj.result);
		}, new int[2] { 1, 2 });
	}

	public static void UseCrystalCaseList(Action<ServerApiResult> dst)
	{
		CommonUtil.CrystalCaseRestoreStart(delegate(CrystalCaseRestoreResponse obj)
		{
			dst(obj.result);
		});
	}

	/// <summary>
	/// Passes the case contents and its capacity as two separate arguments.
	/// </summary>
	public static void GetCrystalCaseList(Action<InventoryListResponsePacket.Bag[], int> dst)
	{
		CommonUtil.CrystalCaseListStart(delegate(CrystalCaseListResponse obj)
		{
			dst(obj.dataS, obj.capacity);
		});
	}

	public static void GetCrystalCaseAddStatus(Action<CrystalCaseGetAddStatusResponse> dst)
	{
		CommonUtil.CrystalCaseGetAddStatusStart(delegate(CrystalCaseGetAddStatusResponse obj)
		{
			dst(obj);
		});
	}

	public static void GetNicoTeamDetail(Action<NicoTeamGetTeamDetailResponse> dst = null)
	{
		CommonUtil.NicoTeamGetTeamDetailStart(delegate(NicoTeamGetTeamDetailResponse obj)
		{
			dst(obj);
		});
	}

	public static void AuthenticationCookieStart(Action<AuthenticationCookieResponse.AuthenticationCookieInfo> dst = null)
	{
		CommonUtil.AuthenticationCookieStart(delegate(AuthenticationCookieResponse obj)
		{
			dst(obj.info);
		});
	}

	public static void AuthenticationSeedtStart(Action<AuthenticationSeedResponse.AuthenticationSeedInfo> dst = null)
	{
		CommonUtil.AuthenticationSeedStart(delegate(AuthenticationSeedResponse obj)
		{
			dst(obj.info);
		});
	}

	public static void GetRecommendGuildRecruitList(Action<GuildRecruitListRespons.GuildRecruitInfo[]> dst = null)
	{
		CommonUtil.GuildRecruitListRecommendedStart(delegate(GuildRecruitListRecommendedRespons obj)
		{
			dst(obj.infoS);
		});
	}

	/// <summary>
	/// The arguments are reordered: title, msg, tpl_id here go to CommonUtil as tpl_id, title, msg.
	/// </summary>
	public static void AllMailPost(string title, string msg, int tpl_id, Action<ServerApiResult> dst = null)
	{
		CommonUtil.GuilAllMailStart(tpl_id, title, msg, delegate(GuilAllMailResponsePacket obj)
		{
			dst(obj.result);
		});
	}

	/// <summary>
	/// The receiver ids go first, then the same reordering as in AllMailPost.
	/// </summary>
	public static void FriendMailMultiPost(string[] reciver_ids, string title, string msg, int tpl_id, Action<ServerApiResult> dst = null)
	{
		CommonUtil.GetFriendMailMultiPost(reciver_ids, tpl_id, title, msg, delegate(FriendMailMultiPostResponsePacket obj)
		{
			dst(obj.result);
		});
	}

	public static void AccountVoiceListStart(Action<int[]> dst = null)
	{
		CommonUtil.AccountVoiceListStart(delegate(AccountVoiceListResponsePacket obj)
		{
			dst(obj.voice_id);
		});
	}

	public static void AccountEmotionListStart(Action<int[]> dst = null)
	{
		CommonUtil.AccountEmotionListStart(delegate(AccountEmotionListResponsePacket obj)
		{
			dst(obj.emotion_id);
		});
	}

	public static void GetLeagueDataInit(Action<LeagueDataInitResponse> dst = null)
	{
		// Always asks for the EDIT group type.
		CommonUtil.LeagueDataInitStart(ELeaguEventGroupType.EDIT, delegate(LeagueDataInitResponse obj)
		{
			dst(obj);
		});
	}

	public static void GetLeagueStatusGet(Action<LeagueStatusGetResponse> dst = null)
	{
		CommonUtil.GetLeagueStatusGet(delegate(LeagueStatusGetResponse obj)
		{
			dst(obj);
		});
	}

	/// <summary>
	/// Same response type as GetLeagueStatusGet, but goes through the Force request.
	/// </summary>
	public static void GetLeagueStatusGetForce(Action<LeagueStatusGetResponse> dst = null)
	{
		CommonUtil.GetLeagueStatusGetForce(delegate(LeagueStatusGetResponse obj)
		{
			dst(obj);
		});
	}

	public static void LeagueEntryStart(Action<LeagueEntryResponse> dst = null)
	{
		CommonUtil.LeagueEntryStart(delegate(LeagueEntryResponse obj)
		{
			dst(obj);
		});
	}

	/// <summary>
	/// This wrapper's name is spelled "Afflication", while the request it calls is
	/// LeaguePvRankingAfflictionNumberStart.
	/// </summary>
	public static void LeaguePvRankingAfflicationNumberStart(Action<LeaguePvRankingResponse> dst = null)
	{
		CommonUtil.LeaguePvRankingAfflictionNumberStart(delegate(LeaguePvRankingResponse obj)
		{
			dst(obj);
		});
	}

	public static void LeaguePvRankingAfflictionIdStart(Action<LeaguePvRankingResponse> dst = null)
	{
		CommonUtil.LeaguePvRankingAfflictionIdStart(delegate(LeaguePvRankingResponse obj)
		{
			dst(obj);
		});
	}

	public static void LeaguePvRankingClassNumberStart(Action<LeaguePvRankingResponse> dst = null)
	{
		CommonUtil.LeaguePvRankingClassNumberStart(delegate(LeaguePvRankingResponse obj)
		{
			dst(obj);
		});
	}

	public static void LeaguePvRankingClassIdStart(Action<LeaguePvRankingResponse> dst = null)
	{
		CommonUtil.LeaguePvRankingClassIdStart(delegate(LeaguePvRankingResponse obj)
		{
			dst(obj);
		});
	}

	public static void LeagueMatchingInfoGetStart(Action<LeagueMatchingInfoResponse> dst = null)
	{
		CommonUtil.LeagueMatchingInfoGetStart(delegate(LeagueMatchingInfoResponse obj)
		{
			dst(obj);
		});
	}

	public static void LeagueResultGetTodayStart(Action<LeagueResultGetResponse> dst = null)
	{
		CommonUtil.LeagueResultGetTodayStart(delegate(LeagueResultGetResponse obj)
		{
			dst(obj);
		});
	}

	public static void LeagueGvEntryReadyInfoStart(Action<LeagueGvEntryReadyInfoResponse> dst = null)
	{
		CommonUtil.LeagueGvEntryReadyInfoStart(delegate(LeagueGvEntryReadyInfoResponse obj)
		{
			dst(obj);
		});
	}

	public static void LeagueGvStatusGetFlagStart(Action<LeagueGvStatusGetResponse> dst = null)
	{
		CommonUtil.LeagueGvStatusGetFlagStart(delegate(LeagueGvStatusGetResponse obj)
		{
			dst(obj);
		});
	}

	public static void GetLeagueGvStatusGet(Action<LeagueGvStatusGetResponse> dst = null)
	{
		CommonUtil.GetLeagueGvStatusGetStart(delegate(LeagueGvStatusGetResponse obj)
		{
			dst(obj);
		});
	}

	public static void LeagueGvRankingAfflictionNumberStart(Action<LeagueGvRankingResponse> dst = null)
	{
		CommonUtil.LeagueGvRankingAfflictionNumberStart(delegate(LeagueGvRankingResponse obj)
		{
			dst(obj);
		});
	}

	public static void LeagueGvRankingAfflictionIdStart(Action<LeagueGvRankingResponse> dst = null)
	{
		CommonUtil.LeagueGvRankingAfflictionIdStart(delegate(LeagueGvRankingResponse obj)
		{
			dst(obj);
		});
	}

	/// <summary>
	/// Passes reserve_map_uid and the room list as two separate arguments.
	/// </summary>
	public static void GetPvpRoomInfo(Action<long, PvpRoomInfo[]> dst = null)
	{
		CommonUtil.PvpRoomInfoListStart(delegate(PvpListRoomResponsePacket obj)
		{
			dst(obj.reserve_map_uid, obj.infoS);
		});
	}

	public static void GetComeBackCheck(Action<ComeBackCheckResponsePacket> dst = null)
	{
		CommonUtil.ComeBackCheckStart(delegate(ComeBackCheckResponsePacket obj)
		{
			dst(obj);
		});
	}

	/// <summary>
	/// Exchanges ComeBackCheck packets one at a time and keeps each response whose result is
	/// ComeBackCheck_Found. The first response with any other result ends the loop and is not kept.
	/// dst then gets the kept responses in the order they arrived, which may be an empty array.
	/// </summary>
	public static IEnumerator<object> GetComeBackList(Action<ComeBackCheckResponsePacket[]> dst = null)
	{
		List<ComeBackCheckResponsePacket> comeBackList = new List<ComeBackCheckResponsePacket>();
		bool isEnd = false;
		while (!isEnd)
		{
			// Each pass yields until its exchange completes, so isEnd is already set when the
			// while condition is checked again.
			yield return NetManager.inst.ExchangePacket(delegate(ComeBackCheckResponsePacket res)
			{
				if (res.result != ServerApiResult.ComeBackCheck_Found)
				{
					isEnd = true;
				}
				else
				{
					comeBackList.Add(res);
				}
			}, new ComeBackCheckRequestPacket());
		}
		dst(comeBackList.ToArray());
	}

	public static void GetExtraLoginBonus(Action<ExtraLoginBonusResponsePacket> dst = null)
	{
		CommonUtil.GetExtraLoginBonus(delegate(ExtraLoginBonusResponsePacket obj)
		{
			dst(obj);
		});
	}

	/// <summary>
	/// Splits the response into four callback arguments: result, room uid, facility array and
	/// section info.
	/// </summary>
	public static void GuildRoomFacilityEntry(long room_uid, Action<ServerApiResult, long, GuildRoomFacilityInfo[], GuildRoomSectionInfo> dst = null)
	{
		CommonUtil.GuildRoomFacilityEntryStart(room_uid, delegate(GuildRoomFacilityEntryResponsePacket obj)
		{
			dst(obj.result, obj.room_uid, obj.info, obj.section_info);
		});
	}

	/// <summary>
	/// Passes the room uid, the byte array uid and the x position on to the rental request
	/// unchanged.
	/// </summary>
	public static void GuildRoomFacilityRental(long room_uid, byte[] uid, long pos_x, Action<ServerApiResult> dst = null)
	{
		CommonUtil.RequestFacilityRental(room_uid, uid, pos_x, delegate(GuildRoomFacilityRentalResponsePacket obj)
		{
			dst(obj.result);
		});
	}

	/// <summary>
	/// Same pattern as the rental request, without a room uid; only the result code comes back.
	/// </summary>
	public static void GuildRoomFarmPlantSeed(byte[] uid, long pos_x, Action<ServerApiResult> dst = null)
	{
		CommonUtil.GuildRoomFarmPlantSeedStart(uid, pos_x, delegate(GuildRoomFarmPlantSeedResponsePacket obj)
		{
			dst(obj.result);
		});
	}
}
