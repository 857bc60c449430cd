/*
 * Builds and switches the PvP room windows. Awake fills the localized text table and publishes the
 * instance in inst. Start then shows a connect dialog and counts logged-in party and guild
 * members. It works out from rule data which team types can be chosen, creates the five windows
 * hidden and opens either the detail or the search window depending on a room-list query. Last, it
 * loads the player's level and job. One window is active at a time, tracked in m_NowWindow: each
 * Open method hides it, shows and initializes the target, and stores the target as the new current
 * window.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class PvRoomWindowManager : MonoBehaviour
{
	/// <summary>PlayerPrefs keys (the number, then the player number).</summary>
	public enum PlayerPrefsKey
	{
		FIRST_COUNT_WINDOE_SHOW_CHECK,
	}

	/// <summary>Names of the window parts.</summary>
	public enum UIObjName
	{
		CLOSE_BACK,
	}

	/// <summary>
	/// Each member's ordinal is the integer key LoadText uses in m_TextDict, counting from 0 to
	/// 103. Adding, removing or reordering a member therefore needs the same change to the literal
	/// indexes in LoadText, or lookups will return another entry's text.
	/// </summary>
	public enum TEXT_KEY
	{
		SCH_LEFT_TITLE,
		SCH_LEFT_COUNT_TITLE,
		SCH_RIGHT_TITLE,
		SCH_ROOM_CREATE,
		SCH_QUICK_IN,
		SCH_UPDATE,
		SCH_ALL,
		SCH_GUILD,
		SCH_TEAM_DEATH,
		SCH_LEADER,
		SCH_TEAM_DESTROY,
		SCH_GUILD_DEATH,
		SCH_WAIT,
		SCH_PLAYING,
		SCH_COUNT_RESULT,
		SCH_COUNT_MODE_LABEL,
		SCH_COUNT_MODE_OFF,
		SCH_COUNT_MODE_ON,
		SCH_LEAGUE_MODE_ON,
		SCH_CNTWIN_TITLE,
		SCH_CNTWIN_MSG,
		SCH_CNTWIN_CHECK,
		BAR_NON_RULE,
		SCHD_NON_RULE_TITLE,
		SCHD_NON_RULE_MSG,
		SCHD_IN,
		SCHD_QUICK_TITLE,
		SCHD_QUICK_MSG,
		CRE_LEFT_TITLE,
		CRE_RIGHT_TITLE,
		CRE_CREATE,
		CRE_JOIN_NUM,
		CRE_HUNDRED,
		CRE_PASS,
		CRE_START_TIME,
		CRE_MEMBER_JOIN_NUM,
		CRE_KILL,
		CRE_MINUTES,
		CRE_PERSON,
		CRE_TARGET_KILL,
		CRE_LIMIT_TIME,
		CRE_MINUTE_LATER,
		CRE_MAP_SELECT,
		CRE_TEAM_TYPE_SELECT,
		CRE_TEAM_TYPE_FREE,
		CRE_TEAM_TYPE_PARTY,
		CRE_TEAM_TYPE_GUILD,
		PASSIN_TAP,
		PASS_TITLE,
		PASS_MSG,
		CRED_COMP_TITLE,
		CRED_ROOM_COMP_MSG,
		CRED_CREATE,
		CRED_GUILD_FAIL_MSG,
		CRED_FAIL_MSG,
		DET_RIGHT_TITLE,
		DET_PERSON_NUM,
		DET_START_TIME,
		DET_PLAYING,
		DET_REDIST_DEL,
		DET_REDIST,
		DET_IN,
		DET_RULE_SETTING,
		DET_RULE_DESC,
		DET_LIMIT_TIME,
		DET_TARGET_KILL,
		DET_MINUTES,
		DET_KILL,
		DET_FIELD_NAME,
		DET_TEAM_TYPE,
		DET_TEAM_TYPE_DESC_FREE,
		DET_TEAM_TYPE_DESC_PARTY,
		DET_TEAM_TYPE_DESC_GUILD,
		DETD_FILED_IN_TITILE,
		DETD_FAIL_IN,
		DETD_REDIST_TITLE,
		DETD_FAIL_REDIST_MSG,
		DETD_REDIST_DEL_TITLE,
		DETD_REDIST_DEL_MSG,
		DETD_CONECT_FAIL_MSG,
		DETD_YN_REDIST_DEL,
		DETD_REDIST_DEL_BUTTON,
		DETD_YN_IN,
		DETD_ROOM_DEL_TITLE,
		DETD_ROOM_DEL_MSG,
		DETD_PASS_FAIL_MSG,
		DETD_REDIST_FAIL_TITLE,
		DETD_ALREADY_GAMESET_MSG,
		DETD_GUILD_OVER_MSG,
		CNT_RESULT_JOB,
		CNT_RESULT_GUILD,
		CNT_RESULT_RESULT_TITLE,
		CNT_RESULT_TOTAL_PLAY_TITLE, // 총 전적
		CNT_RESULT_DAY_PLAY_TITLE, // 당일 전적
		CNT_RESULT_WIN_RATE_TITLE, // 승률
		CNT_RESULT_KD_TITLE, // K/D
		CNT_RESULT_COUNT, //승 패
		CNT_RESULT_FAIL, // 기록이 없습니다
		CLOSE,
		BACK,
		OK,
		YES,
		NO,
		CANCEL,
	}

	/// <summary>
	/// Assigned in Awake after the text table is loaded, and set back to null in Close.
	/// </summary>
	public static PvRoomWindowManager inst = null;
	/// <summary>
	/// Must already refer to a window before any Open method runs, because each one calls SetActive
	/// on it first. CreateWindow assigns it at the end of Start's setup, so an Open call made
	/// before then would dereference null.
	/// </summary>
	GameObject m_NowWindow = null;
	PvRoomSearchWindow m_SearchWindow = null;
	PvRoomDetailWindow m_DetailWindow = null;
	PvRoomCreateWindow m_CreateWindow = null;
	PvRoomPassInputWindow m_PassInputWindow = null;
	PvRoomCountResultWindow m_CountResultWindow = null;

	PvpRoomInfo m_RoomInfo;

	int m_MyPlayerLevel = 0;
	int m_MyPlayerJob = 0;
	JobElement m_jobInfo = null;
	/// <summary>
	/// Stays 0 until the character-stat packet in Start returns. Windows initialized by
	/// CreateWindow can therefore see 0 here.
	/// </summary>
	public int PlayerLevel { get { return m_MyPlayerLevel; } }
	/// <summary>
	/// Returns an empty string before the stat packet arrives, and also when FindByJobID gave no
	/// entry for the job number.
	/// </summary>
	public string JobName { get { return m_jobInfo != null ? m_jobInfo.name : string.Empty; } }

	GuildInfo m_guildInfo;
	/// <summary>
	/// m_guildInfo is assigned only inside the GetGuildInfo callback, so both properties reflect
	/// whatever that callback last stored.
	/// </summary>
	public string GuildName { get { return m_guildInfo.name; } }
	public bool GuildEnable { get { return m_guildInfo.enable; } }

	int m_party_member_cnt = 0;
	int m_guild_member_cnt = 0;
	int m_shopNo = 0;
	bool m_enableLeagueMode = false;

	bool _isChooseableParty = false;
	bool _isChooseableGuild = false;

	public int PartyMemberCnt { get { return m_party_member_cnt; } }
	public int GuildMemberCnt { get { return m_guild_member_cnt; } }
	/// <summary>
	/// Both conditions must hold. There must be at least one logged-in party member counted by
	/// GetPartyMemberCnt, and CheckChooseableTeamType must have seen a PARTY rule. For example, a
	/// PARTY rule with 0 logged-in members still gives false.
	/// </summary>
	public bool isChooseableParty { get { return PartyMemberCnt > 0 && _isChooseableParty; } }
	public bool isChooseableGuild { get { return GuildMemberCnt > 0 && _isChooseableGuild; } }

	/// <summary>
	/// Selects which rule list CheckChooseableTeamType reads. It has an effect only if set before
	/// Start reaches that call.
	/// </summary>
	public int NPCShopNo { get { return m_shopNo; } set { m_shopNo = value; } }

	bool m_isEventPvP = false;
	/// <summary>
	/// When true, CheckChooseableTeamType ignores rules whose shopNo is 0.
	/// </summary>
	public bool IsEventPvP { set { m_isEventPvP = value; } get { return m_isEventPvP; } }

	public CompactDictionary<int, string> m_TextDict = null;

	public bool isEnableLeagueMode { get { return m_enableLeagueMode; } }

	/// <summary>
	/// Fills m_TextDict with one entry per TEXT_KEY member. Every key is first added with an empty
	/// string, so each later indexed assignment writes to a key that already exists. Any member
	/// without an assignment below would keep the empty string.
	/// </summary>
	void LoadText()
	{
		m_TextDict = new CompactDictionary<int, string>();
		int i = 0;
		// The member count (104) is reread on each pass, so the loop always matches the enum's
		// current size.
		while (i < System.Enum.GetNames(typeof(TEXT_KEY)).Length)
		{
			m_TextDict.Add(i, string.Empty);
			i++;
		}

		// Each literal index equals a TEXT_KEY ordinal, and the assignments run in enum order. For
		// example, index 8 is SCH_TEAM_DEATH and index 103 is CANCEL.
		m_TextDict[0] = StringTable.GetStringTable(StringTable.TableData.PVP_SCH_LEFT_TITLE);
		m_TextDict[1] = StringTable.GetStringTable(StringTable.TableData.PVP_SCH_LEFT_COUNT_TITLE);
		m_TextDict[2] = StringTable.GetStringTable(StringTable.TableData.PVP_SCH_RIGHT_TITLE);
		m_TextDict[3] = StringTable.GetStringTable(StringTable.TableData.PVP_SCH_ROOM_CREATE);
		m_TextDict[4] = StringTable.GetStringTable(StringTable.TableData.PVP_SCH_QUICK_IN);
		m_TextDict[5] = StringTable.GetStringTable(StringTable.TableData.PVP_SCH_UPDATE);
		m_TextDict[6] = StringTable.GetStringTable(StringTable.TableData.PVP_SCH_ALL);
		m_TextDict[7] = StringTable.GetStringTable(StringTable.TableData.PVP_SCH_GUILD);
		m_TextDict[8] = StringTable.GetStringTable(StringTable.TableData.PVP_ROOM_TEAM_DEATH);
		m_TextDict[9] = StringTable.GetStringTable(StringTable.TableData.PVP_SCH_LEADER);
		m_TextDict[10] = StringTable.GetStringTable(StringTable.TableData.PVP_ROOM_TEAM_DESTORY);
		m_TextDict[11] = StringTable.GetStringTable(StringTable.TableData.PVP_ROOM_GUILD_DEATH);
		m_TextDict[12] = StringTable.GetStringTable(StringTable.TableData.PVP_SCH_WAIT);
		m_TextDict[13] = StringTable.GetStringTable(StringTable.TableData.PVP_SCH_START);
		m_TextDict[14] = StringTable.GetStringTable(StringTable.TableData.PVP_SCH_COUNT_RESULT);
		m_TextDict[15] = StringTable.GetStringTable(StringTable.TableData.SCH_COUNT_MODE_LABEL);
		m_TextDict[16] = StringTable.GetStringTable(StringTable.TableData.SCH_COUNT_MODE_OFF);
		m_TextDict[17] = StringTable.GetStringTable(StringTable.TableData.SCH_COUNT_MODE_ON);
		m_TextDict[18] = StringTable.GetStringTable(StringTable.TableData.PVP_LEAGUE_MODE);
		m_TextDict[19] = StringTable.GetStringTable(StringTable.TableData.PVP_SCH_CNTWIN_TITLE);
		m_TextDict[20] = StringTable.GetStringTable(StringTable.TableData.PVP_SCH_CNTWIN_MSG);
		m_TextDict[21] = StringTable.GetStringTable(StringTable.TableData.PVP_SCH_CNTWIN_CHECK);
		m_TextDict[22] = StringTable.GetStringTable(StringTable.TableData.PVP_SCH_BAR_NON_RULE);
		m_TextDict[23] = StringTable.GetStringTable(StringTable.TableData.PVP_SCHD_NON_RULE_TITLE);
		m_TextDict[24] = StringTable.GetStringTable(StringTable.TableData.PVP_SCHD_NON_RULE_MSG);
		m_TextDict[25] = StringTable.GetStringTable(StringTable.TableData.PVP_SCHD_IN);
		m_TextDict[26] = StringTable.GetStringTable(StringTable.TableData.PVP_SCHD_QUICK_TITLE);
		m_TextDict[27] = StringTable.GetStringTable(StringTable.TableData.PVP_SCHD_QUICK_MSG);
		m_TextDict[28] = StringTable.GetStringTable(StringTable.TableData.PVP_CRE_LEFT_TITLE);
		m_TextDict[29] = StringTable.GetStringTable(StringTable.TableData.PVP_CRE_RIGHT_TITLE);
		m_TextDict[30] = StringTable.GetStringTable(StringTable.TableData.PVP_CRE_CREATE);
		m_TextDict[31] = StringTable.GetStringTable(StringTable.TableData.PVP_CRE_JOIN_NUM);
		m_TextDict[32] = StringTable.GetStringTable(StringTable.TableData.PVP_CRE_HUNDRED);
		m_TextDict[33] = StringTable.GetStringTable(StringTable.TableData.PVP_CRE_PASS);
		m_TextDict[34] = StringTable.GetStringTable(StringTable.TableData.PVP_CRE_START_TIME);
		m_TextDict[35] = StringTable.GetStringTable(StringTable.TableData.PVP_CRE_MEMBER_JOIN_NUM);
		m_TextDict[36] = StringTable.GetStringTable(StringTable.TableData.PVP_CRE_KILL);
		m_TextDict[37] = StringTable.GetStringTable(StringTable.TableData.PVP_CRE_MINUTES);
		m_TextDict[38] = StringTable.GetStringTable(StringTable.TableData.PVP_CRE_PERSON);
		m_TextDict[39] = StringTable.GetStringTable(StringTable.TableData.PVP_CRE_TARGET_KILL);
		m_TextDict[40] = StringTable.GetStringTable(StringTable.TableData.PVP_CRE_LIMIT_TIME);
		m_TextDict[41] = StringTable.GetStringTable(StringTable.TableData.PVP_CRE_MINUTE_LATER);
		m_TextDict[42] = StringTable.GetStringTable(StringTable.TableData.PVP_CRE_MAP_SELECT);
		m_TextDict[43] = StringTable.GetStringTable(StringTable.TableData.PVP_CRE_TEAM_TYPE_SELECT);
		m_TextDict[44] = StringTable.GetStringTable(StringTable.TableData.PVP_CRE_TEAM_TYPE_FREE);
		m_TextDict[45] = StringTable.GetStringTable(StringTable.TableData.PVP_CRE_TEAM_TYPE_PARTY);
		m_TextDict[46] = StringTable.GetStringTable(StringTable.TableData.PVP_CRE_TEAM_TYPE_GUILD);
		m_TextDict[47] = StringTable.GetStringTable(StringTable.TableData.PVP_PASSIN_TAP);
		m_TextDict[48] = StringTable.GetStringTable(StringTable.TableData.PVP_PASS_TITLE);
		m_TextDict[49] = StringTable.GetStringTable(StringTable.TableData.PVP_PASS_TAP);
		m_TextDict[50] = StringTable.GetStringTable(StringTable.TableData.PVP_CRED_COMP_TITLE);
		m_TextDict[51] = StringTable.GetStringTable(StringTable.TableData.PVP_CRED_ROOM_COMP_MSG);
		m_TextDict[52] = StringTable.GetStringTable(StringTable.TableData.PVP_CRED_CREATE);
		m_TextDict[53] = StringTable.GetStringTable(StringTable.TableData.PVP_CRED_GUILD_FIAL_MSG);
		m_TextDict[54] = StringTable.GetStringTable(StringTable.TableData.PVP_CRED_FAIL_MSG);
		m_TextDict[55] = StringTable.GetStringTable(StringTable.TableData.PVP_DET_RIGHT_TITILE);
		m_TextDict[56] = StringTable.GetStringTable(StringTable.TableData.PVP_DET_PERSON_NUM);
		m_TextDict[57] = StringTable.GetStringTable(StringTable.TableData.PVP_DET_START_TIME);
		m_TextDict[58] = StringTable.GetStringTable(StringTable.TableData.PVP_DET_PLAYING);
		m_TextDict[59] = StringTable.GetStringTable(StringTable.TableData.PVP_DET_REDIST_DEL);
		m_TextDict[60] = StringTable.GetStringTable(StringTable.TableData.PVP_DET_REDIST);
		m_TextDict[61] = StringTable.GetStringTable(StringTable.TableData.PVP_DET_IN);
		m_TextDict[62] = StringTable.GetStringTable(StringTable.TableData.PVP_DET_RULE_SET_TITLE);
		m_TextDict[63] = StringTable.GetStringTable(StringTable.TableData.PVP_DET_RULE_DESC);
		m_TextDict[64] = StringTable.GetStringTable(StringTable.TableData.PVP_DET_LIMIT_TIME);
		m_TextDict[65] = StringTable.GetStringTable(StringTable.TableData.PVP_DET_TARGET_KILL);
		m_TextDict[66] = StringTable.GetStringTable(StringTable.TableData.PVP_DET_MINUTES);
		m_TextDict[67] = StringTable.GetStringTable(StringTable.TableData.PVP_DET_KILL);
		m_TextDict[68] = StringTable.GetStringTable(StringTable.TableData.PVP_DET_FIELD_NAME);
		m_TextDict[69] = StringTable.GetStringTable(StringTable.TableData.PVP_DET_TEAM_TYPE_TITLE);
		m_TextDict[70] = StringTable.GetStringTable(StringTable.TableData.PVP_DET_TEAM_TYPE_DESC_FREE);
		m_TextDict[71] = StringTable.GetStringTable(StringTable.TableData.PVP_DET_TEAM_TYPE_DESC_PARTY);
		m_TextDict[72] = StringTable.GetStringTable(StringTable.TableData.PVP_DET_TEAM_TYPE_DESC_GUILD);
		m_TextDict[73] = StringTable.GetStringTable(StringTable.TableData.PVP_DETD_FIELD_IN_TITLE);
		m_TextDict[74] = StringTable.GetStringTable(StringTable.TableData.PVP_DETD_FAIL_IN);
		m_TextDict[75] = StringTable.GetStringTable(StringTable.TableData.PVP_DETD_REDIST_TITLE);
		m_TextDict[76] = StringTable.GetStringTable(StringTable.TableData.PVP_DETD_FAIL_REDIST_MSG);
		m_TextDict[77] = StringTable.GetStringTable(StringTable.TableData.PVP_DETD_REDIST_DEL_TITLE);
		m_TextDict[78] = StringTable.GetStringTable(StringTable.TableData.PVP_DETD_REDIST_DEL_MSG);
		m_TextDict[79] = StringTable.GetStringTable(StringTable.TableData.SERVER_SYNC);
		m_TextDict[80] = StringTable.GetStringTable(StringTable.TableData.PVP_DETD_YN_REDIST_DEL);
		m_TextDict[81] = StringTable.GetStringTable(StringTable.TableData.PVP_DETD_REDIST_DEL_BUTTON);
		m_TextDict[82] = StringTable.GetStringTable(StringTable.TableData.PVP_DETD_YN_IN);
		m_TextDict[83] = StringTable.GetStringTable(StringTable.TableData.PVP_DETD_ROOM_DEL_TITLE);
		m_TextDict[84] = StringTable.GetStringTable(StringTable.TableData.PVP_DETD_ROOM_DEL_MSG);
		m_TextDict[85] = StringTable.GetStringTable(StringTable.TableData.PVP_DETD_PASS_FAIL_MSG);
		m_TextDict[86] = StringTable.GetStringTable(StringTable.TableData.PVP_DETD_REDIST_FAIL_TITLE);
		m_TextDict[87] = StringTable.GetStringTable(StringTable.TableData.PVP_DETD_ALREADY_GAMESET_MSG);
		m_TextDict[88] = StringTable.GetStringTable(StringTable.TableData.PVP_DETD_GUILD_OVER_MSG);
		m_TextDict[89] = StringTable.GetStringTable(StringTable.TableData.PVP_RESULT_JOB);
		m_TextDict[90] = StringTable.GetStringTable(StringTable.TableData.PVP_RESULT_GUILD);
		m_TextDict[91] = StringTable.GetStringTable(StringTable.TableData.PVP_CNT_RESULT_RESULT_TITLE);
		m_TextDict[92] = StringTable.GetStringTable(StringTable.TableData.PVP_CNT_RESULT_TOTAL_PLAY_TITLE);
		m_TextDict[93] = StringTable.GetStringTable(StringTable.TableData.PVP_CNT_RESULT_DAY_PLAY_TITLE);
		m_TextDict[94] = StringTable.GetStringTable(StringTable.TableData.PVP_CNT_RESULT_WIN_RATE_TITLE);
		m_TextDict[95] = StringTable.GetStringTable(StringTable.TableData.PVP_CNT_RESULT_KD_TITLE);
		m_TextDict[96] = StringTable.GetStringTable(StringTable.TableData.PVP_CNT_RESULT_COUNT);
		m_TextDict[97] = StringTable.GetStringTable(StringTable.TableData.PVP_CNT_RESULT_FAIL);
		m_TextDict[98] = StringTable.GetStringTable(StringTable.TableData.CLOSE);
		m_TextDict[99] = StringTable.GetStringTable(StringTable.TableData.BACK);
		m_TextDict[100] = StringTable.GetStringTable(StringTable.TableData.COMMON_OK_KEY);
		m_TextDict[101] = StringTable.GetStringTable(StringTable.TableData.COMMON_YES_KEY);
		m_TextDict[102] = StringTable.GetStringTable(StringTable.TableData.COMMON_NO_KEY);
		m_TextDict[103] = StringTable.GetStringTable(StringTable.TableData.PVP_COMMON_CANCEL);
	}

	void Awake()
	{
		// The text table is filled before the instance is published, so any access through inst
		// after Awake finds the strings in place.
		LoadText();
		PvRoomWindowManager.inst = this;

		// League mode is read once here. isEnableLeagueMode keeps this value for the lifetime of
		// the component.
		m_enableLeagueMode = LeagueUtil.IsEnableLeagueMode();
	}

	// Use this for initialization
	IEnumerator Start()
	{
		// The dialog stays up for the whole setup sequence and is removed only after the stat
		// packet's exchange finishes. Each step is awaited in turn.
		CommonUtilBase.CreateConnectDialog();

		// The member counts come first. The public isChooseable flags combine these counts with
		// the rule flags set next, and CreateWindow then opens a window that may read them.
		yield return GetPartyMemberCnt();
		yield return GetGuildInfo();

		CheckChooseableTeamType();
		// Awaiting this finishes the window creation and the room-list queries. It does not wait
		// for the opened window's own Init coroutine, which CreateWindow only starts.
		yield return StartCoroutine(CreateWindow());

		// Stores the base level and job number from the response, then looks up the job entry used
		// by JobName.
		yield return NetManager.inst.ExchangePacket<ChrStatResponsePacket>(
			(obj) =>
		{
			m_MyPlayerLevel = obj.inBaseLv;
			m_MyPlayerJob = obj.inJobNo;
			m_jobInfo = GlobalResources.GLOBAL_RESOURCES.jobData.FindByJobID(m_MyPlayerJob);
		}, new ChrStatRequestPacket());

		CommonUtilBase.DeleteConnectDialog();
	}

	/// <summary>
	/// Scans the rule list for the current shop number and sets the private flag for each team type
	/// found. For example, with IsEventPvP true and rules [shopNo 0 PARTY, shopNo 5 GUILD], the
	/// first rule is skipped. The guild flag becomes true and the party flag stays false. Flags are
	/// only ever set to true here, never cleared.
	/// </summary>
	void CheckChooseableTeamType()
	{
		List<PvRuleElement> pvRuleInfos = GlobalResources.GLOBAL_RESOURCES.pvRuleData.findShopNoList(NPCShopNo);

		for (int i = 0; i < pvRuleInfos.Count; ++i)
		{
			if (IsEventPvP == true && pvRuleInfos[i].shopNo == 0)
				continue;

			// The isChooseable check only stops a redundant assignment. When the member count is 0
			// the property stays false, so a matching rule still sets the private flag.
			if (isChooseableGuild == false && pvRuleInfos[i].teamType == (int)PvRuleElement.TeamType.GUILD)
				_isChooseableGuild = true;
			else if (isChooseableParty == false && pvRuleInfos[i].teamType == (int)PvRuleElement.TeamType.PARTY)
				_isChooseableParty = true;
		}
	}

	/// <summary>
	/// Instantiates the create, detail, password-input, count-result and search windows under the
	/// UI root. Each one is moved to z = -1 and deactivated. After that it picks the first window
	/// to show from the room-list result.
	/// </summary>
	IEnumerator CreateWindow()
	{
		{
			GameObject createWindow = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "Window/PvRoom/PvRoomCreateWindow");

			m_CreateWindow = createWindow.GetComponent<PvRoomCreateWindow>();
			{
				Transform tr = m_CreateWindow.transform;
				// Only the z coordinate changes to -1. The x and y positions from the prefab are
				// kept.
				tr.localPosition = new Vector3(tr.localPosition.x, tr.localPosition.y, -1f);
			}

			m_CreateWindow.gameObject.SetActive(false);
		}

		{
			GameObject detailWindow = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "Window/PvRoom/PvRoomDetailWindow");

			m_DetailWindow = detailWindow.GetComponent<PvRoomDetailWindow>();
			{
				Transform tr = m_DetailWindow.transform;
				tr.localPosition = new Vector3(tr.localPosition.x, tr.localPosition.y, -1f);
			}

			m_DetailWindow.gameObject.SetActive(false);
		}

		{
			GameObject passInputWindow = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "Window/PvRoom/PvRoomPassInputWindow");

			m_PassInputWindow = passInputWindow.GetComponent<PvRoomPassInputWindow>();
			{
				Transform tr = m_PassInputWindow.transform;
				tr.localPosition = new Vector3(tr.localPosition.x, tr.localPosition.y, -1f);
			}

			m_PassInputWindow.gameObject.SetActive(false);
		}

		{
			GameObject countResultWindow = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "Window/PvRoom/PvRoomCountResultWindow");

			m_CountResultWindow = countResultWindow.GetComponent<PvRoomCountResultWindow>();
			{
				Transform tr = m_CountResultWindow.transform;
				tr.localPosition = new Vector3(tr.localPosition.x, tr.localPosition.y, -1f);
			}

			m_CountResultWindow.gameObject.SetActive(false);
		}

		{
			GameObject searchWindow = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "Window/PvRoom/PvRoomSearchWindow");

			m_SearchWindow = searchWindow.GetComponent<PvRoomSearchWindow>();
			{
				Transform tr = m_SearchWindow.transform;
				tr.localPosition = new Vector3(tr.localPosition.x, tr.localPosition.y, -1f);
			}

			m_SearchWindow.gameObject.SetActive(false);
		}

		// The room uid stays 0 unless the callback reports a nonzero value. The second query, with
		// the last argument true, runs only when the first one left it at 0.
		long uid = 0;
		yield return CommonApi.PvpListRoomStart((roomUid, roomInfos) =>
		{
			uid = roomUid;
		}, 0, PvRuleElement.TeamType.SEACH_ALL, false);

		if (uid == 0)
		{
			yield return CommonApi.PvpListRoomStart((roomUid, roomInfos) =>
			{
				uid = roomUid;
			}, 0, PvRuleElement.TeamType.SEACH_ALL, true);
		}

		// A nonzero uid opens the detail window in Remove mode for that room. Otherwise the search
		// window builds its bars and opens.
		if (uid != 0)
		{
			m_DetailWindow.gameObject.SetActive(true);
			// Init runs as a separate coroutine and is not awaited. m_NowWindow is set at once,
			// while initialization continues.
			StartCoroutine(m_DetailWindow.Init(PvRoomDetailWindow.Mode.Remove, uid));
			m_NowWindow = m_DetailWindow.gameObject;
		}
		else
		{
			m_SearchWindow.gameObject.SetActive(true);
			m_SearchWindow.CreateBar();
			StartCoroutine(m_SearchWindow.Init());
			m_NowWindow = m_SearchWindow.gameObject;
		}
	}

	/// <summary>
	/// uID is passed to the detail window's Init unchanged, null included. Calling this while the
	/// detail window is already current hides it, shows it again and reruns Init.
	/// </summary>
	public void OpenDetailWindow(PvRoomDetailWindow.Mode mode, long? uID)
	{
		m_NowWindow.SetActive(false);
		m_DetailWindow.gameObject.SetActive(true);
		StartCoroutine(m_DetailWindow.Init(mode, uID));
		m_NowWindow = m_DetailWindow.gameObject;
	}

	public void OpenSearchWindow()
	{
		m_NowWindow.SetActive(false);
		m_SearchWindow.gameObject.SetActive(true);
		StartCoroutine(m_SearchWindow.Init());
		m_NowWindow = m_SearchWindow.gameObject;
	}

	/// <summary>
	/// Unlike the other Open methods, the create window's Init is a plain call and finishes before
	/// m_NowWindow is updated.
	/// </summary>
	public void OpenCreateWindow(bool _countMode)
	{
		m_NowWindow.SetActive(false);
		m_CreateWindow.gameObject.SetActive(true);
		m_CreateWindow.Init(_countMode);
		m_NowWindow = m_CreateWindow.gameObject;
	}

	public void OpenCountResultWindow()
	{
		m_NowWindow.SetActive(false);
		m_CountResultWindow.gameObject.SetActive(true);
		StartCoroutine(m_CountResultWindow.Init());
		m_NowWindow = m_CountResultWindow.gameObject;
	}

	/// <summary>
	/// Same switch as OpenSearchWindow, but passes the count mode to the search window's Init.
	/// </summary>
	public void OpenSearchWindow_SetCountMode(PvRoomSearchWindow.COUNT_MODE mode)
	{
		m_NowWindow.SetActive(false);
		m_SearchWindow.gameObject.SetActive(true);
		StartCoroutine(m_SearchWindow.Init(mode));
		m_NowWindow = m_SearchWindow.gameObject;
	}

	/// <summary>
	/// Destroys all five windows and this manager, then clears inst. Unity carries out Destroy at
	/// the end of the current frame, so the objects still exist for the rest of this frame.
	/// </summary>
	public void Close()
	{
		Destroy(m_SearchWindow.gameObject);
		Destroy(m_CreateWindow.gameObject);
		Destroy(m_DetailWindow.gameObject);
		Destroy(m_PassInputWindow.gameObject);
		Destroy(m_CountResultWindow.gameObject);
		Destroy(gameObject);
		inst = null;
	}

	/// <summary>
	/// Loads the start-time prefab from Resources and instantiates it. Init is then called on
	/// PvStartTimer.inst on the next line. Unity runs Awake on an active prefab's components during
	/// Instantiate, so an instance assigned there would already be available.
	/// </summary>
	public void TimeManagerCreate(int time, long id)
	{
		UnityEngine.Object pfStartTime_obj = Resources.Load("UI/StageSelect/StartTime");
		UnityEngine.Object.Instantiate(pfStartTime_obj);

		PvStartTimer.inst.Init(time, id);
	}

	/// <summary>
	/// Resets the count before the request, so a callback that never runs leaves 0. Only members
	/// flagged logined are counted. For example, 4 members with 3 logged in gives 3.
	/// </summary>
	public IEnumerator GetPartyMemberCnt()
	{
		m_party_member_cnt = 0;
		yield return CommonApi.GetPartyMemberListStart((PartyMemberInfo[] in_memberInfoS, PartyMemberInfo in_leaderInfo) =>
		{
			for (int i = 0; i < in_memberInfoS.Length; ++i)
			{
				if (in_memberInfoS[i].logined)
					m_party_member_cnt++;
			}
		}, true);
	}

	/// <summary>
	/// Resets the guild count, then counts members with login_active set and stores the returned
	/// guild info. If the callback does not run, m_guildInfo keeps its previous value and the count
	/// stays 0.
	/// </summary>
	public IEnumerator GetGuildInfo()
	{
		m_guild_member_cnt = 0;
		yield return CommonApi.GetGuildInfoStart((GuildInfo in_info, GuildMemberInfo[] memberInfo) =>
		{
			for (int i = 0; i < memberInfo.Length; ++i)
			{
				if (memberInfo[i].login_active)
					m_guild_member_cnt++;
			}

			m_guildInfo = in_info;
		},
		0,
		true,
		true,
		false);
	}
}
