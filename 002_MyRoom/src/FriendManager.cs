using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// フレンドマネージャ: opens the friend menu, keeps the friend and party applications that reach
/// this player (shown by ApplyCheckExec, flagged by the Apply menu icon) and sends this player's
/// own applications, whose answers come back through FriendResult.
/// </summary>
public class FriendManager : MonoBehaviour
{
	public static int FRIEND_MEMBER_MAX = 100;
	public static int MAX_COMMENT_LENGTH = 40;

	public enum Result : int
	{
		Close = 0,	//閉じる
		Back = 1,	//戻る
	}

	/// <summary>
	/// The list an application is kept in; the order matches ApplyCheckExec.BarKind.
	/// </summary>
	public enum ApplyKind : int
	{
		Party,
		Friend,
		Guild,
	}

	public class ApplyInfo
	{
		public enum NewOld
		{
			New,
			Old,
		}

		public int playerNo;
		public string name = string.Empty;
		public string message = string.Empty;
		public long party_no;
		public NewOld newOld = NewOld.New;
		/// <summary>The guild master asks this player to take over the guild.</summary>
		public bool guildMasterTrust;
	}

	public static FriendManager m_inst = null;

	//フレンドメニュー
	public FriendMenuExec friendMenu;
	public bool windowOpenFlag = false;
	/// <summary>When the friend list was last read from the server.</summary>
	public DateTime infoGetTime = DateTime.FromFileTime(0);
	/// <summary>Players this player has sent a friend application to and not had an answer from.</summary>
	public List<int> ApplySendPlayer = new List<int>();

	private Dictionary<int, string> m_ApplySendName = new Dictionary<int, string>();
	private Dictionary<ApplyKind, List<ApplyInfo>> m_ApplyList = new Dictionary<ApplyKind, List<ApplyInfo>>();

	void Awake()
	{
		// The most recently awakened instance replaces any earlier one.
		m_inst = this;
		foreach (ApplyKind kind in Enum.GetValues(typeof(ApplyKind)))
		{
			m_ApplyList[kind] = new List<ApplyInfo>();
		}
	}

	void Start()
	{
		// NetManager is added after the managers, so the prompts are observed from Start.
		CommonApi.ObserveFriendPromptStart(prompt => AddApply(ApplyKind.Friend, prompt.charactor_no, prompt.charactor_name, prompt.message, 0));
		CommonApi.ObservePartyInvitePromptStart(prompt => AddApply(ApplyKind.Party, prompt.charactor_no, prompt.charactor_name, prompt.message, prompt.party_no));
	}

	/// <summary>
	/// An application that reached this player: a newer one from the same player replaces the older.
	/// </summary>
	private void AddApply(ApplyKind kind, int playerNo, string name, string message, long party_no)
	{
		List<ApplyInfo> list = m_ApplyList[kind];
		list.RemoveAll(info => info.playerNo == playerNo && !info.guildMasterTrust);
		ApplyInfo apply = new ApplyInfo();
		apply.playerNo = playerNo;
		apply.name = name;
		apply.message = message;
		apply.party_no = party_no;
		list.Add(apply);
		if (ApplyCheckExec.inst != null)
		{
			ApplyCheckExec.inst.AddBar(apply, (ApplyCheckExec.BarKind)kind);
		}
		ApplyListCountCheck();
	}

	public List<ApplyInfo> GetApplyList(ApplyKind kind)
	{
		return m_ApplyList[kind];
	}

	/// <summary>
	/// The Apply menu icon shows while any application has not been seen yet.
	/// </summary>
	public void ApplyListCountCheck()
	{
		bool hasNew = false;
		foreach (List<ApplyInfo> list in m_ApplyList.Values)
		{
			hasNew |= list.Exists(info => info.newOld == ApplyInfo.NewOld.New);
		}
		if (hasNew)
		{
			if (!MenuIconExec.IsExistsIcon(MenuIconDatas.IconKind.Apply))
			{
				MenuIconExec.AddIcon(MenuIconDatas.IconKind.Apply);
			}
		}
		else if (MenuIconExec.IsExistsIcon(MenuIconDatas.IconKind.Apply))
		{
			MenuIconExec.DeleteIcon(MenuIconDatas.IconKind.Apply);
		}
	}

	/// <summary>
	/// Drops every application and every unanswered one of this player's (on a map change).
	/// </summary>
	public void ApplyListReset()
	{
		foreach (List<ApplyInfo> list in m_ApplyList.Values)
		{
			list.Clear();
		}
		ApplySendPlayer.Clear();
		m_ApplySendName.Clear();
		ApplyListCountCheck();
	}

	public void GuildApplyInfoClear()
	{
		m_ApplyList[ApplyKind.Guild].Clear();
		ApplyListCountCheck();
	}

	public bool isGuildMasterTrustApply()
	{
		foreach (List<ApplyInfo> list in m_ApplyList.Values)
		{
			if (list.Exists(info => info.guildMasterTrust))
			{
				return true;
			}
		}
		return false;
	}

	public void ApplyListRemoveGuildMaster()
	{
		foreach (List<ApplyInfo> list in m_ApplyList.Values)
		{
			list.RemoveAll(info => info.guildMasterTrust);
		}
		ApplyListCountCheck();
	}

	/// <summary>
	/// A guild handover still waiting for this player's answer is refused when the player leaves the
	/// field. Returns whether there was one.
	/// </summary>
	public bool GuildChangeMasterForceNoAnswer()
	{
		if (!isGuildMasterTrustApply())
		{
			return false;
		}
		CommonApi.GuildChangeMasterAns(res => { }, 0);
		ApplyListRemoveGuildMaster();
		return true;
	}

	public void Create()
	{
		friendMenu = FriendMenuExec.Create();
		windowOpenFlag = true;
	}

	/// <summary>
	/// Closes the friend menu and whatever it opened.
	/// </summary>
	public void AllDelete()
	{
		if (friendMenu != null)
		{
			if (GameSystem.inst.nowWindowManager == friendMenu.gameObject)
			{
				GameSystem.inst.nowWindowManager = null;
			}
			Destroy(friendMenu.gameObject);
		}
		friendMenu = null;
		windowOpenFlag = false;
	}

	/// <summary>
	/// Asks for the greeting sent with an application and waits until the dialog closes.
	/// </summary>
	public static IEnumerator InputApplyMessage(Action<bool, string> result, string title, string dispText1, string dispText2, string buttonText)
	{
		FriendInputExec exec = FriendInputExec.Create(result, title, dispText1, dispText2, buttonText);
		while (exec != null)
		{
			yield return null;
		}
	}

	public void FriendApplyTask(int playerNo, string name, string message, Action onEnd)
	{
		StartCoroutine(FriendApply(playerNo, name, message, onEnd));
	}

	private IEnumerator FriendApply(int playerNo, string name, string message, Action onEnd)
	{
		ServerApiResult result = ServerApiResult.GAMEAPIRESULT_FAIL;
		CommonUtilBase.CreateConnectDialog();
		yield return CommonApi.AskApplicationFriend((res, received) => { result = res; }, playerNo, message);
		CommonUtilBase.DeleteConnectDialog();
		if (result == ServerApiResult.GAMEAPIRESULT_OK)
		{
			// The answer arrives later as a FRIEND_ASK packet, which NetManager hands to FriendResult.
			if (!ApplySendPlayer.Contains(playerNo))
			{
				ApplySendPlayer.Add(playerNo);
			}
			m_ApplySendName[playerNo] = name;
			onEnd();
			yield break;
		}
		OkWindowExec.Create(res => onEnd(), StringTable.GetStringTable(StringTable.TableData.ST_WINDOW_FRIEND_ERROR_TITLE), StringTable.GetStringTable(StringTable.TableData.ST_MSG_FAILED_APPLICATION));
	}

	/// <summary>
	/// The answer to one of this player's friend applications.
	/// </summary>
	public void FriendResult(ServerApiResult result, bool userResult, int charactor_no)
	{
		string name;
		if (!m_ApplySendName.TryGetValue(charactor_no, out name))
		{
			name = string.Empty;
		}
		ApplySendPlayer.Remove(charactor_no);
		m_ApplySendName.Remove(charactor_no);
		if (result == ServerApiResult.GAMEAPIRESULT_OK && userResult)
		{
			GameSystem.inst.friendDatas.AddFriend(charactor_no);
			Chat.AddSystemMessage(string.Format(StringTable.GetStringTable(StringTable.TableData.ST_FRIEND_REGISTRATION), name));
		}
		else
		{
			Chat.AddSystemMessage(StringTable.GetStringTable(StringTable.TableData.ST_FRD_REJECTED));
		}
	}

	public void PartyApplyTask(int playerNo, string name, string message, Action onEnd)
	{
		StartCoroutine(PartyApply(playerNo, name, message, onEnd));
	}

	private IEnumerator PartyApply(int playerNo, string name, string message, Action onEnd)
	{
		ServerApiResult result = ServerApiResult.GAMEAPIRESULT_FAIL;
		CommonUtilBase.CreateConnectDialog();
		yield return CommonApi.AskPartyInviteStart((res, received) => { result = res; }, playerNo, message);
		CommonUtilBase.DeleteConnectDialog();
		if (result == ServerApiResult.GAMEAPIRESULT_OK)
		{
			onEnd();
			yield break;
		}
		OkWindowExec.Create(res => onEnd(), StringTable.GetStringTable(StringTable.TableData.ST_PARTY_INVITATION), StringTable.GetStringTable(StringTable.TableData.ST_PARTY_INVITE_NG));
	}
}
