/*
 * Reads and writes client-side settings in Unity PlayerPrefs, and wraps a set of server requests
 * behind callback-style helpers. The setting readers follow one pattern: if the key is missing
 * (or, for the two page counts, stored as 0), they write a default first, so every later read
 * finds a stored value. The request helpers each build a request, pair it with a local handler for
 * the typed response, and hand both to NetManager.inst.ExchangePacket, returning its Coroutine.
 * Each handler passes one field, or the whole response, on to the caller's dst.
 */
using System.Collections;
using UnityEngine;

public partial class CommonApi : CommonUtil
{
	/// <summary>
	/// Hands dst the saved shortcut page count (see LoadShortcutPage) and ends at once.
	/// </summary>
	public static IEnumerator GetShortcutPageMax(System.Action<int> dst, MonoBehaviour parent)
	{
		dst(LoadShortcutPage());
		yield break;
	}

	/// <summary>
	/// Reads the saved page count; when none is saved the fallback is stored under the same key. A
	/// saved 0 counts as "not set", because PlayerPrefs.GetInt returns 0 for a missing key.
	/// </summary>
	public static int LoadShortcutPage()
	{
		ConstElement constElement;
		int pageCount = PlayerPrefs.GetInt("EXPORT_SHORTCUT_01");
		if (pageCount == 0)
		{
			constElement = GlobalResources.GLOBAL_RESOURCES.constData.Find("CONST_ElementShortcutPage");
			// The configured value comes from the first entry of the const's value array and is
			// parsed with int.Parse, which throws on non-numeric text. If
			// "CONST_ElementShortcutPage" holds "5", the result is 5; if the const is absent, it
			// is 3.
			pageCount = ((constElement != null) ? int.Parse(constElement.value[0]) : 3);
			// Saving the resolved count means the next call reads a nonzero value and skips the
			// const lookup. A const that resolves to 0 would be saved as 0, so the lookup would
			// repeat on every call.
			PlayerPrefs.SetInt("EXPORT_SHORTCUT_01", pageCount);
		}
		return pageCount;
	}

	/// <summary>
	/// Same pattern as LoadShortcutPage: stores the fallback under the key it reads, and treats 0
	/// as unset.
	/// </summary>
	public static int LoadEmotionShortcutPage()
	{
		ConstElement constElement;
		int pageCount = PlayerPrefs.GetInt("EXPORT_SHORTCUT_03");
		if (pageCount == 0)
		{
			constElement = GlobalResources.GLOBAL_RESOURCES.constData.Find("CONST_ElementEmotionShortcutPage");
			pageCount = ((constElement != null) ? int.Parse(constElement.value[0]) : 3);
			PlayerPrefs.SetInt("EXPORT_SHORTCUT_03", pageCount);
		}
		return pageCount;
	}

	/// <summary>
	/// Starts GetShortcutPageMax as a coroutine on parent and forwards the page count to dst
	/// through a local wrapper. Unity runs a coroutine up to its first yield inside StartCoroutine,
	/// and GetShortcutPageMax calls dst before yield break. So dst has already run by the time this
	/// method returns.
	/// </summary>
	public static Coroutine UpdateShortcutPageMax(System.Action<int> dst, MonoBehaviour parent)
	{
		return parent.StartCoroutine(GetShortcutPageMax(GetOnIntObjFunc(), parent));
		System.Action<int> GetOnIntObjFunc()
		{
			return OnPageMax;
			void OnPageMax(int _i)
			{
				dst(_i);
			}
		}
	}

	/// <summary>
	/// Boolean settings are stored as ints. A missing key is first written as 1 (enabled), and only
	/// a stored 1 reads as true. Any other stored value, such as 2, reads as false.
	/// </summary>
	public static bool LoadEmotionShortcutIconEnable()
	{
		string key = "ShowEmoIcon";
		if (!PlayerPrefs.HasKey(key))
		{
			PlayerPrefs.SetInt(key, 1);
		}
		return PlayerPrefs.GetInt(key) == 1;
	}

	public static bool LoadQuestAcceptIconEnable()
	{
		string key = "ShowQuestIcon";
		if (!PlayerPrefs.HasKey(key))
		{
			PlayerPrefs.SetInt(key, 1);
		}
		return PlayerPrefs.GetInt(key) == 1;
	}

	public static bool LoadHomeReturnIconEnable()
	{
		string key = "ShowHomeReturnIcon";
		if (!PlayerPrefs.HasKey(key))
		{
			PlayerPrefs.SetInt(key, 1);
		}
		return PlayerPrefs.GetInt(key) == 1;
	}

	public static bool LoadPortraitChatIconEnable()
	{
		string key = "ShowPortraitChatIcon";
		if (!PlayerPrefs.HasKey(key))
		{
			PlayerPrefs.SetInt(key, 1);
		}
		return PlayerPrefs.GetInt(key) == 1;
	}

	/// <summary>
	/// Reads no PlayerPrefs key. Because the body is a local iterator function, dst(true) runs only
	/// when the returned IEnumerator is first advanced, not when this method is called. It then
	/// yields true once and finishes.
	/// </summary>
	public static IEnumerator LoadProfileInspectionReleaseEnable(System.Action<bool> dst)
	{
		return SkipWrapper();
		IEnumerator SkipWrapper()
		{
			dst(obj: true);
			yield return true;
		}
	}

	public static bool LoadMyLifeBarEnable()
	{
		string key = "EXPORT_SHORTCUT_09";
		if (!PlayerPrefs.HasKey(key))
		{
			PlayerPrefs.SetInt(key, 1);
		}
		return PlayerPrefs.GetInt(key) == 1;
	}

	public static bool LoadLifeBarIconEnable()
	{
		string key = "EXPORT_SHORTCUT_10";
		if (!PlayerPrefs.HasKey(key))
		{
			PlayerPrefs.SetInt(key, 1);
		}
		return PlayerPrefs.GetInt(key) == 1;
	}

	public static bool LoadPartyBarEnable()
	{
		string key = "EXPORT_SHORTCUT_11";
		if (!PlayerPrefs.HasKey(key))
		{
			PlayerPrefs.SetInt(key, 1);
		}
		return PlayerPrefs.GetInt(key) == 1;
	}

	/// <summary>
	/// Unlike most flags here, the default written for a missing key is 0, so this setting starts
	/// disabled.
	/// </summary>
	public static bool LoadShowDropEnable()
	{
		string key = "ShowDropLog";
		if (!PlayerPrefs.HasKey(key))
		{
			PlayerPrefs.SetInt(key, 0);
		}
		return PlayerPrefs.GetInt(key) == 1;
	}

	public static bool LoadUserRaidNotifyEnable()
	{
		string key = "TowerAttackWindow";
		if (!PlayerPrefs.HasKey(key))
		{
			PlayerPrefs.SetInt(key, 1);
		}
		return PlayerPrefs.GetInt(key) == 1;
	}

	public static bool LoadGuerrillaQuestNotifyEnable()
	{
		string key = "QuestPopWindow";
		if (!PlayerPrefs.HasKey(key))
		{
			PlayerPrefs.SetInt(key, 1);
		}
		return PlayerPrefs.GetInt(key) == 1;
	}

	public static bool LoadSiegeNotifyEnable()
	{
		string key = "GuildWarWindow";
		if (!PlayerPrefs.HasKey(key))
		{
			PlayerPrefs.SetInt(key, 1);
		}
		return PlayerPrefs.GetInt(key) == 1;
	}

	/// <summary>
	/// Returns the raw stored int rather than a bool. A missing key is first written as 3, and no
	/// range check is applied to stored values.
	/// </summary>
	public static int LoadUserPushNotifyReceiveType()
	{
		string key = "userPushNotifyReceiveType";
		if (!PlayerPrefs.HasKey(key))
		{
			PlayerPrefs.SetInt(key, 3);
		}
		return PlayerPrefs.GetInt(key);
	}

	public static bool LoadInspectionDispEnable()
	{
		string key = "PlayerInspectionWindow";
		if (!PlayerPrefs.HasKey(key))
		{
			PlayerPrefs.SetInt(key, 1);
		}
		return PlayerPrefs.GetInt(key) == 1;
	}

	/// <summary>
	/// Default is 0, so NPC and monster names start disabled for this setting.
	/// </summary>
	public static bool LoadScreenshotNPCMonsterNameEnable()
	{
		string key = "NPC_Monster_Name_Enable";
		if (!PlayerPrefs.HasKey(key))
		{
			PlayerPrefs.SetInt(key, 0);
		}
		return PlayerPrefs.GetInt(key) == 1;
	}

	public static bool LoadScreenshotLogEnable()
	{
		string key = "Photographing_notification_log_enable";
		if (!PlayerPrefs.HasKey(key))
		{
			PlayerPrefs.SetInt(key, 1);
		}
		return PlayerPrefs.GetInt(key) == 1;
	}

	public static bool LoadScreenshotShutterSoundEnable()
	{
		string key = "Shutter_sound_enable";
		if (!PlayerPrefs.HasKey(key))
		{
			PlayerPrefs.SetInt(key, 1);
		}
		return PlayerPrefs.GetInt(key) == 1;
	}

	/// <summary>
	/// Default is 0, so this flag starts disabled until something writes 1 to the key.
	/// </summary>
	public static bool LoadBlackListDispSettingEnable()
	{
		string key = "EXPORT_SHORTCUT_21";
		if (!PlayerPrefs.HasKey(key))
		{
			PlayerPrefs.SetInt(key, 0);
		}
		return PlayerPrefs.GetInt(key) == 1;
	}

	public static bool LoadGuideLineDipsEnable()
	{
		string key = "EXPORT_SHORTCUT_22";
		if (!PlayerPrefs.HasKey(key))
		{
			PlayerPrefs.SetInt(key, 1);
		}
		return PlayerPrefs.GetInt(key) == 1;
	}

	/// <summary>
	/// Returns the raw int under this key, writing 0 first when the key is missing.
	/// </summary>
	public static int LoadSalonIsFirst()
	{
		string key = "EXPORT_SHORTCUT_23";
		if (!PlayerPrefs.HasKey(key))
		{
			PlayerPrefs.SetInt(key, 0);
		}
		return PlayerPrefs.GetInt(key);
	}

	/// <summary>
	/// Returns the raw int, writing 1 first when missing. SetSkillBoostSetting writes the same key,
	/// so the next load returns whatever ID was last set.
	/// </summary>
	public static int LoadSkillBoostSetting()
	{
		string key = "EXPORT_SHORTCUT_24";
		if (!PlayerPrefs.HasKey(key))
		{
			PlayerPrefs.SetInt(key, 1);
		}
		return PlayerPrefs.GetInt(key);
	}

	public static void SetSkillBoostSetting(int settingID)
	{
		// Any int is stored as given, with no range check. Once written, the key exists, so
		// LoadSkillBoostSetting no longer applies its default of 1.
		PlayerPrefs.SetInt("EXPORT_SHORTCUT_24", settingID);
	}

	public static Coroutine EventCharacterReset(System.Action<ServerApiResult> dst)
	{
		// The request is built by CreateEventCharacterResetRequest and paired with the handler
		// returned by the local function. The caller receives the Coroutine from ExchangePacket,
		// and the outcome arrives later through dst.
		return NetManager.inst.ExchangePacket(coEventCharacterReset(), CreateEventCharacterResetRequest());
		System.Action<EventCharacterResetResponse> coEventCharacterReset()
		{
			return OnEventCharacterReset;
			void OnEventCharacterReset(EventCharacterResetResponse _r)
			{
				// The local flag is saved only when the reset succeeded. dst is called in every
				// case, including failure.
				if (_r.result == ServerApiResult.GAMEAPIRESULT_OK)
				{
					SaveUtil.SaveEventCharacterResetAlreadExecuteFlag(_alreadyReceipt: true);
				}
				dst(_r.result);
			}
		}
	}

	public static ICommonWindow CreateCommonWindow(ICommonWindowBuilder builder)
	{
		// A new CommonWindowDirector is created for each call, and the window it builds from
		// builder is returned.
		return new CommonWindowDirector().Create(builder);
	}

	public static Coroutine CrystalCaseCrystallizeStart(System.Action<ServerApiResult> dst, long item_uid, int amount, InventoryType src_inventory, long cost_item_uid)
	{
		// item_uid, amount, src_inventory and cost_item_uid are forwarded unchanged into the
		// request. dst receives only the response's result code.
		return NetManager.inst.ExchangePacket(coCrystallizeStart(), CreateCrystalCaseCrystallizeRequest(item_uid, amount, src_inventory, cost_item_uid));
		System.Action<CrystalCaseCrystallizeResponse> coCrystallizeStart()
		{
			return OnCrystallize;
			void OnCrystallize(CrystalCaseCrystallizeResponse _r)
			{
				dst(_r.result);
			}
		}
	}

	public static Coroutine CrystalCaseRestoreStart(System.Action<ServerApiResult> dst, long item_uid, int amount, InventoryType dst_inventory, long cost_item_uid)
	{
		// Mirrors CrystalCaseCrystallizeStart but names a destination inventory instead of a
		// source. dst again receives only the result code.
		return NetManager.inst.ExchangePacket(coRestoreStart(), CreateCrystalCaseRestoreRequest(item_uid, amount, dst_inventory, cost_item_uid));
		System.Action<CrystalCaseRestoreResponse> coRestoreStart()
		{
			return OnRestore;
			void OnRestore(CrystalCaseRestoreResponse _r)
			{
				dst(_r.result);
			}
		}
	}

	public static Coroutine ListupCrystalCaseStart(System.Action<InventoryListResponsePacket.Bag[], int> dst)
	{
		// dst receives the response's bag array and capacity as two separate arguments, without
		// checking either.
		return NetManager.inst.ExchangePacket(coListupCrystalCaseStart(), CreateCrystalCaseListRequest());
		System.Action<CrystalCaseListResponse> coListupCrystalCaseStart()
		{
			return OnCrystalCaseList;
			void OnCrystalCaseList(CrystalCaseListResponse _r)
			{
				dst(_r.dataS, _r.capacity);
			}
		}
	}

	public static Coroutine CrystalCaseGetAddStatusStart(System.Action<CrystalCaseGetAddStatusResponse> dst)
	{
		// Unlike the result-code helpers, the entire response object is passed to dst.
		return NetManager.inst.ExchangePacket(coGetAddStatus(), CreateCrystalCaseGetAddStatusRequest());
		System.Action<CrystalCaseGetAddStatusResponse> coGetAddStatus()
		{
			return OnGetAddStatus;
			void OnGetAddStatus(CrystalCaseGetAddStatusResponse _r)
			{
				dst(_r);
			}
		}
	}

	public static Coroutine GetNicoTeamDetailList(System.Action<NicoTeamGetTeamDetailResponse> dst)
	{
		// The whole team-detail response is forwarded to dst unchanged.
		return NetManager.inst.ExchangePacket(coGetTeamDetailList(), CreateNicoTeamGetTeamDetailRequest());
		System.Action<NicoTeamGetTeamDetailResponse> coGetTeamDetailList()
		{
			return OnGetTeamDetailList;
			void OnGetTeamDetailList(NicoTeamGetTeamDetailResponse _r)
			{
				dst(_r);
			}
		}
	}

	public static Coroutine IsAuthenticationCookie(System.Action<AuthenticationCookieResponse.AuthenticationCookieInfo> dst, string cookie)
	{
		// The cookie string is forwarded as-is into the request. dst receives only the response's
		// info object.
		return NetManager.inst.ExchangePacket(coIsAuthenticationCookie(), CreateAuthenticationCookieRequest(cookie));
		System.Action<AuthenticationCookieResponse> coIsAuthenticationCookie()
		{
			return OnAuthenticationCookie;
			void OnAuthenticationCookie(AuthenticationCookieResponse _r)
			{
				dst(_r.info);
			}
		}
	}

	public static Coroutine AuthenticationSeed(System.Action<AuthenticationSeedResponse.AuthenticationSeedInfo> dst)
	{
		// No arguments go into the request. dst receives the info object carried by the seed
		// response.
		return NetManager.inst.ExchangePacket(coAuthenticationSeed(), CreateAuthenticationSeedRequest());
		System.Action<AuthenticationSeedResponse> coAuthenticationSeed()
		{
			return OnAuthenticationSeed;
			void OnAuthenticationSeed(AuthenticationSeedResponse _r)
			{
				dst(_r.info);
			}
		}
	}

	public static Coroutine GuildListRecruitRecommended(System.Action<GuildRecruitListRespons.GuildRecruitInfo[]> dst)
	{
		// dst receives the infoS array from the recommended-recruit response. Note that the
		// response and element types use the Respons spelling.
		return NetManager.inst.ExchangePacket(coGuildListRecruitRecommended(), CreateGuildRecruitListRecommendedRequest());
		System.Action<GuildRecruitListRecommendedRespons> coGuildListRecruitRecommended()
		{
			return OnGuildListRecruitRecommended;
			void OnGuildListRecruitRecommended(GuildRecruitListRecommendedRespons _r)
			{
				dst(_r.infoS);
			}
		}
	}

	public static Coroutine GuildAllMail(System.Action<ServerApiResult> dst, string title, string message)
	{
		// title and message go into the request unchanged. Only the result code reaches dst.
		return NetManager.inst.ExchangePacket(coGuildAllMail(), CreateGuildAllMailRequest(title, message));
		System.Action<GuilAllMailResponsePacket> coGuildAllMail()
		{
			return OnGuildAllMail;
			void OnGuildAllMail(GuilAllMailResponsePacket _r)
			{
				dst(_r.result);
			}
		}
	}

	public static Coroutine FriendMailMultiPost(System.Action<ServerApiResult> dst, int[] send_list, string title, string message)
	{
		// send_list is forwarded as given, with no check for empty or duplicate entries. dst
		// receives the single result code for the whole post.
		return NetManager.inst.ExchangePacket(coFriendMailMultiPost(), CreateFriendMailMultiPostRequest(send_list, title, message));
		System.Action<FriendMailMultiPostResponsePacket> coFriendMailMultiPost()
		{
			return OnFriendMailMultiPost;
			void OnFriendMailMultiPost(FriendMailMultiPostResponsePacket _r)
			{
				dst(_r.result);
			}
		}
	}

	public static Coroutine AccountVoiceList(System.Action<int[]> dst)
	{
		// dst receives the voice_id array from the response directly.
		return NetManager.inst.ExchangePacket(coAccountVoiceList(), CreateAccountVoiceListRequest());
		System.Action<AccountVoiceListResponsePacket> coAccountVoiceList()
		{
			return OnAccountVoiceList;
			void OnAccountVoiceList(AccountVoiceListResponsePacket _r)
			{
				dst(_r.voice_id);
			}
		}
	}

	public static Coroutine AccountEmotionListRequestPacket(System.Action<int[]> dst)
	{
		// dst receives the emotion_id array from the response directly.
		return NetManager.inst.ExchangePacket(coAccountEmotionListRequestPacket(), CreateAccountEmotionListRequest());
		System.Action<AccountEmotionListResponsePacket> coAccountEmotionListRequestPacket()
		{
			return OnAccountEmotionList;
			void OnAccountEmotionList(AccountEmotionListResponsePacket _r)
			{
				dst(_r.emotion_id);
			}
		}
	}

	public static void SendPlayVoice(int voice_id)
	{
		// Sends a game command, keyed by section name, with voice_id boxed as its only argument.
		// There is no callback, so the caller learns nothing about the outcome.
		GameCommandApi.RequestCommand("SECTION_GAME_COMMAND_SysPresenceGetVoice", new object[] { voice_id });
	}
}
