/*
 * Runs one PvP room's match from creation to exit. CreatePvController builds the single instance,
 * picks the rule by map and team kind, and starts it in Create, Playing or End according to the
 * room's wait and duration seconds. In Waiting, damage stays off and a countdown runs to Stundby.
 * The server's start notice moves the match to Playing, and a finish notice or a finished room
 * info moves it to End. The End routine shows the result window for the room's kind and then
 * returns to the PvP reception. NetManager's isDamageAnnul is shared state that each phase sets.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UGUI;
using UGUI.DungeonController;

/// <summary>
/// Controller of a PvP room (solo, team or guild; the sport and league rooms too): the match
/// state from the room's countdown and the server's notices, the room's rule (fixed avatars and
/// shortcuts per team), the team ranking at the end and the result window of the room's kind.
/// </summary>
public class PvController : DungeonControllerSuperClass
{
	/// <summary>
	/// 対戦の状態.
	/// </summary>
	public enum PvState
	{
		/// <summary>
		/// Set when the match is cancelled. A finished room info does not move it on to End.
		/// </summary>
		Non,
		Create,
		Waiting,
		/// <summary>
		/// Reached when the waiting count runs out, and held until the start notice arrives.
		/// </summary>
		Stundby,
		Playing,
		End,
		/// <summary>
		/// Set by the result routine just before leaving. A finished room info leaves it unchanged.
		/// </summary>
		ExitWait,
		Opened_,
	}

	/// <summary>
	/// 結果のチーム順位.
	/// </summary>
	public struct TeamRank
	{
		public PvpRoomTeamInfo teamInfo;
		/// <summary>
		/// Starts at 1. Tied teams share a rank, so ranks can skip, as in 1, 1, 3.
		/// </summary>
		public int rank;
	}

	/// <summary>対戦後にロビーへ戻る位置.</summary>
	public static readonly Vector3 PV_RETURN_CENTER_POS = Vector3.zero;

	/// <summary>
	/// Set in Awake and cleared in OnDestroy only by that same instance. CreatePvController makes
	/// nothing while it is set.
	/// </summary>
	public static PvController m_inst;

	/// <summary>PvP の部屋にいる間 true.</summary>
	public static bool isEnable
	{
		get { return m_inst != null; }
	}

	private const string CountPrefabPath = "UGUI/DungeonController/PvpCountPanel";
	/// <summary>
	/// Used instead of the plain count panel when any team has a name.
	/// </summary>
	private const string EventCountPrefabPath = "UGUI/DungeonController/PvpCountPanel_Event201502";
	private const string ResultPrefabPath = "Panels/PvResult_panel";

	/// <summary>
	/// Null when no rule matches the map and team kind. The rule properties then report false.
	/// </summary>
	private PvRuleElement ruleElement;

	/// <summary>
	/// Index of the player's team in the room's team list. -1, the starting value, marks a
	/// spectator.
	/// </summary>
	private int myTeam = -1;

	/// <summary>チームの名前 (サーバーが部屋のチームに付けた名前; 無ければ空).</summary>
	private Dictionary<GameConstants.TeamType, string> teamNames = new Dictionary<GameConstants.TeamType, string>();

	/// <summary>終了時のチーム順位 (順位の順).</summary>
	private TeamRank[] teamRanks;

	/// <summary>
	/// Guards the single start of the result routine.
	/// </summary>
	private bool endStateStart;

	protected PvpCountPanel countPanel { get; set; }
	/// <summary>
	/// Needs countPanel, so the state handlers call CountUICreate just before using it.
	/// </summary>
	protected override Text countLabel { get { return countPanel.countLabel; } }
	/// <summary>
	/// The panel is tested with Unity's object check, so a destroyed panel gives null.
	/// </summary>
	protected override GameObject countObj { get { return countPanel ? countPanel.gameObject : null; } }

	public override RoomType roomType { get { return RoomType.PvGv; } }
	protected override bool isMemberDisp { get { return true; } }
	/// <summary>
	/// End counts as playing, so name colours stay changed while the result shows.
	/// </summary>
	public override bool enableNameColorChange { get { return IsGamePlaying(); } }
	public override bool isWatching { get { return myTeam < 0; } }

	public bool isLeagueMode { get { return myRoomDetailInfo.roomMode == PvpRoomMode.League; } }

	/// <summary>チームに名前の付いたイベントの対戦 (チーム名をカウントの横と結果に出す).</summary>
	public bool isEvent201502PvP
	{
		// True as soon as any team has a non-empty name. Before the names are loaded, teamNames is
		// empty and this is false.
		get
		{
			foreach (string name in teamNames.Values)
			{
				if (!string.IsNullOrEmpty(name))
				{
					return true;
				}
			}
			return false;
		}
	}

	/// <summary>
	/// Index 0, the first team in the room's list, fills the red labels, and index 1 fills the blue
	/// ones.
	/// </summary>
	public string RedResultName { get { return GetTeamName(0); } }

	public string BlueResultName { get { return GetTeamName(1); } }

	/// <summary>どちらかのチームが決まったアバターで戦う.</summary>
	public bool isFixedAvatarRules
	{
		get { return ruleElement != null && (ruleElement.team1playerType == PvRuleElement.PlayerType.Avatar || ruleElement.team2playerType == PvRuleElement.PlayerType.Avatar); }
	}

	/// <summary>どちらかのチームがモンスターの姿で戦う.</summary>
	public bool isMonsterAvatarRules
	{
		get { return ruleElement != null && (ruleElement.team1playerType == PvRuleElement.PlayerType.Monster || ruleElement.team2playerType == PvRuleElement.PlayerType.Monster); }
	}

	/// <summary>どちらかのチームが決まったショートカットで戦う.</summary>
	public bool isFixedShortcutRules
	{
		// A shortcut number of 0 means that team has no fixed shortcut.
		get { return ruleElement != null && (ruleElement.team1ShortcutNo != 0 || ruleElement.team2ShortcutNo != 0); }
	}

	protected override void Awake()
	{
		base.Awake();
		m_inst = this;
	}

	protected virtual void OnDestroy()
	{
		// Only this instance clears the reference, so destroying another controller cannot clear
		// the live one.
		if (m_inst == this)
		{
			m_inst = null;
		}
		// The match's damage lock does not outlive the room.
		NetManager.inst.isDamageAnnul = false;
	}

	/// <summary>
	/// 部屋のコントローラーを作る.
	/// </summary>
	public static IEnumerator CreatePvController(PvpRoomDetailInfo in_roomDetailInfo)
	{
		// A second call while a controller exists does nothing, so the first keeps its room info.
		if (m_inst != null)
		{
			yield break;
		}
		GameObject obj = new GameObject("PvController");
		PvController controller = obj.AddComponent<PvController>();
		controller.myRoomDetailInfo = in_roomDetailInfo;
		controller.beforeRoomPlayerInfoS = in_roomDetailInfo.playerInfoS;
		controller.ruleElement = GlobalResources.GLOBAL_RESOURCES.pvRuleData.findMapNo(in_roomDetailInfo.map_no, (byte)in_roomDetailInfo.TeamType);
		// A player whose team is not in the room's list becomes a spectator (-1).
		controller.myTeam = controller.GetTeamIndex(PlayerController.inst.fieldPlayer.teamType);
		controller.waitMsg = StringTable.GetStringTable(StringTable.TableData.Common_Waiting);

		// As in the other room controllers: waitTime_sec counts down to the start and
		// duration_sec from there to the end.
		if (in_roomDetailInfo.waitTime_sec > 0)
		{
			controller.state = PvState.Create;
			// For example, a waitTime_sec of 10 gives Create with a 10-second count from now.
			controller.SetCountTime(Time.unscaledTime, in_roomDetailInfo.waitTime_sec);
		}
		else if (in_roomDetailInfo.waitTime_sec + in_roomDetailInfo.duration_sec > 0)
		{
			// Joining mid-match skips Waiting, where damage is turned off.
			NetManager.inst.isDamageAnnul = false;
			controller.state = PvState.Playing;
			// For example, a wait of -30 with a duration of 300 means the match began 30 seconds
			// ago, so 270 seconds are counted.
			controller.SetCountTime(Time.unscaledTime, in_roomDetailInfo.duration_sec + in_roomDetailInfo.waitTime_sec);
		}
		else
		{
			// Both times are spent, so End shows the result at once.
			controller.state = PvState.End;
			controller.SetCountTime(Time.unscaledTime, 0);
		}
		// The team names decide the count panel, made when the countdown is first shown.
		yield return controller.GetTeamNames();
	}

	/// <summary>
	/// ギルド戦の部屋に自分のギルドのメンバーが既に上限まで入っているか.
	/// </summary>
	public static IEnumerator IsGuildMemberJoinCount(Action<bool> res, PvpRoomDetailInfo in_roomDetailInfo)
	{
		// A player with no guild (0) always gets false, as the count stays 0.
		int myGuildNo = PlayerController.inst.fieldPlayer.guildNo;
		int count = 0;
		if (myGuildNo != 0 && in_roomDetailInfo.teamInfoS != null && in_roomDetailInfo.playerInfoS != null)
		{
			foreach (PvpRoomTeamInfo team in in_roomDetailInfo.teamInfoS)
			{
				if (team.guild_no != myGuildNo)
				{
					continue;
				}
				// Counts every player on every team that belongs to the player's guild.
				foreach (PvpRoomPalyerInfo player in in_roomDetailInfo.playerInfoS)
				{
					if (player.team_type == team.team_type)
					{
						count++;
					}
				}
			}
		}
		// True once the count reaches the limit. For example, with a limit of 10, ten members
		// already in gives true.
		res(count >= GUILD_MAX_JOIN_MEMBER);
		// The answer is given within the first step; nothing is awaited.
		yield break;
	}

	public PvState GetPvState()
	{
		return state;
	}

	/// <summary>対戦中か終わったところ.</summary>
	public bool IsGamePlaying()
	{
		return state == PvState.Playing || state == PvState.End;
	}

	/// <summary>対戦中.</summary>
	public bool IsGameFighting()
	{
		return state == PvState.Playing;
	}

	public override int GetTeamIndex(GameConstants.TeamType teamType)
	{
		if (myRoomDetailInfo.teamInfoS == null)
		{
			return -1;
		}
		// Gives -1 for a team not in the list. Index 0 and 1 map to the rule's team1 and team2.
		return Array.FindIndex(myRoomDetailInfo.teamInfoS, team => team.team_type == teamType);
	}

	/// <summary>そのチームのリーダーか.</summary>
	public bool IsTeamLeader(int playerNo, GameConstants.TeamType teamType)
	{
		int index = GetTeamIndex(teamType);
		return index >= 0 && myRoomDetailInfo.teamInfoS[index].leader_character_no == playerNo;
	}

	/// <summary>そのチームが決まった姿(アバターかモンスター)で戦うか.</summary>
	public bool IsUseFixedAvatar(GameConstants.TeamType teamType)
	{
		return GetTeamPlayerType(teamType) != PvRuleElement.PlayerType.None;
	}

	/// <summary>
	/// チームの決まった姿を読み込む.
	/// </summary>
	public IEnumerator LoadFixedAvatar(FieldPlayerController target)
	{
		GameConstants.TeamType teamType = target.fieldPlayer.teamType;
		// Every index other than 0 takes team2's id. GetTeamPlayerType gives None for index 2 and
		// up, so nothing loads for those teams.
		int typeId = GetTeamIndex(teamType) == 0 ? ruleElement.team1PlayerTypeId : ruleElement.team2PlayerTypeId;
		switch (GetTeamPlayerType(teamType))
		{
			case PvRuleElement.PlayerType.Avatar:
				AvatarsElement avatar = Array.Find(GlobalResources.GLOBAL_RESOURCES.avatarsData.elements, element => element.id == typeId);
				if (avatar != null)
				{
					// If the id finds no avatar, the look is left as it is.
					yield return AvatarUtil.SetFixedAvatarTask(avatar, target);
				}
				break;
			case PvRuleElement.PlayerType.Monster:
				Monster monster = GlobalResources.GLOBAL_RESOURCES.monsterData.find(typeId);
				if (monster != null)
				{
					// If the id finds no monster, the look is left as it is.
					yield return AvatarUtil.SetMonsterAvatarTask(target, monster);
				}
				break;
		}
	}

	private PvRuleElement.PlayerType GetTeamPlayerType(GameConstants.TeamType teamType)
	{
		if (ruleElement == null)
		{
			return PvRuleElement.PlayerType.None;
		}
		switch (GetTeamIndex(teamType))
		{
			case 0:
				return ruleElement.team1playerType;
			case 1:
				return ruleElement.team2playerType;
			default:
				return PvRuleElement.PlayerType.None;
		}
	}

	private string GetTeamName(int index)
	{
		// Only the upper bound is checked; the callers pass 0 or 1.
		if (myRoomDetailInfo.teamInfoS == null || index >= myRoomDetailInfo.teamInfoS.Length)
		{
			return string.Empty;
		}
		string name;
		// A team whose name request gave no answer has no entry, so it yields an empty string.
		return teamNames.TryGetValue(myRoomDetailInfo.teamInfoS[index].team_type, out name) ? name : string.Empty;
	}

	/// <summary>
	/// 部屋のチームの名前をサーバーから読む.
	/// </summary>
	private IEnumerator GetTeamNames()
	{
		if (myRoomDetailInfo.teamInfoS == null)
		{
			yield break;
		}
		// Sends one request per team, one after another. Each callback stores its name under its
		// own team type.
		foreach (PvpRoomTeamInfo team in myRoomDetailInfo.teamInfoS)
		{
			GameConstants.TeamType teamType = team.team_type;
			yield return CommonApi.GetRoomTeamNameStart(name => teamNames[teamType] = name, teamType);
		}
	}

#region RoomUpdate
	protected override void RoomInfoUpdate(PvpRoomDetailInfo in_info)
	{
		base.RoomInfoUpdate(in_info);

		// A finished room ends the match, as a finish notice does.
		if (in_info.finished)
		{
			// Cancelled (Non) and ExitWait states are left alone, and End is not set again, so the
			// running result routine is not disturbed.
			if (state != PvState.End && state != PvState.Non && state != PvState.ExitWait)
			{
				state = PvState.End;
			}
			return;
		}

		if (state == PvState.Waiting)
		{
			// While waiting, the count restarts from the room's current wait seconds.
			SetCountTime(Time.unscaledTime, myRoomDetailInfo.waitTime_sec);
		}
		else if (state == PvState.Playing)
		{
			// The start is shifted by waitTime_sec. With a wait of -30 and a duration of 300, the
			// count began 30 seconds ago and 270 seconds remain.
			SetCountTime(myRoomDetailInfo.waitTime_sec + Time.unscaledTime, myRoomDetailInfo.duration_sec);
			// The scores are refreshed from the new room info.
			ResultCountSet();
		}
	}
#endregion

#region StateExec
	protected override void CreateStateExec()
	{
		// The Create state lasts DISP_TIME after dispTime and then moves to Waiting.
		if (Time.unscaledTime > dispTime + DISP_TIME)
		{
			dispTime = 0;
			state = PvState.Waiting;
			// The exit button appears on entering Waiting.
			UIManager.CreateExitButton(OnExitButtonClick, null);
		}
	}

	protected override void WaitingStateExec()
	{
		// Damage stays off for the whole waiting phase.
		if (NetManager.inst.isDamageAnnul == false)
		{
			NetManager.inst.isDamageAnnul = true;
		}
		// The button is made again if it is gone, but not for a dead player.
		if (createdExitButton == false && PlayerController.inst.isDead == false)
		{
			UIManager.CreateExitButton(OnExitButtonClick, null);
		}
		CountUICreate();
		int count = GetCountTime();
		if (count > 0)
		{
			countLabel.text = DungeonControllerSuperClass.GetCountTimeMinutesText(count, false);
		}
		else
		{
			// The start notice moves the match on to Playing.
			CountUIDelete();
			// Stundby holds until the start notice arrives.
			state = PvState.Stundby;
		}
	}

	protected override void StundbyStateExec()
	{
		CountUIDelete();
	}

	protected override void PlayingStateExec()
	{
		// While playing, only spectators get an exit button.
		if (isWatching && createdExitButton == false && PlayerController.inst.isDead == false)
		{
			UIManager.CreateExitButton(OnExitButtonClick, null);
		}
		CountUICreate();
		countLabel.text = DungeonControllerSuperClass.GetCountTimeMinutesText(GetCountTime(), false);
	}

	protected override void EndStateExec()
	{
		// The result routine starts once, though this runs every frame until it moves the state on.
		if (!endStateStart)
		{
			endStateStart = true;
			StartCoroutine(EndState());
		}
	}

	/// <summary>
	/// 対戦の終了: 操作を止め、部屋の最終結果を読み、チーム順位を出して部屋の種類の結果ウィンドウを開く.
	/// 閉じられたら退室する.
	/// </summary>
	private IEnumerator EndState()
	{
		// Input, the main UI and damage are shut off before the result. All three are restored
		// after the window closes.
		CountUIDelete();
		UIManager.DestroyExitButton();
		BattleFinishUICreate();
		UIManager.MainUIVisible = false;
		SceneManager.invalidGamePlay = true;
		NetManager.inst.isDamageAnnul = true;
		PlayerController.inst.DoIdling();

		yield return new WaitForSeconds(RESULTDISP_WAIT_TIME);

		// If the request gives no value, the ranks come from the last room info held.
		yield return CommonApi.PvpGetRoomDetailStart(detail =>
		{
			if (detail.HasValue)
			{
				myRoomDetailInfo = detail.Value;
			}
		});
		teamRanks = RankTeams(myRoomDetailInfo.teamInfoS);

		GameObject window = CreateResultWindow();
		// Waits until the window object is destroyed, using Unity's null check.
		yield return new WaitWhile(() => window);

		NetManager.inst.isDamageAnnul = false;
		SceneManager.invalidGamePlay = false;
		UIManager.MainUIVisible = true;
		// ExitWait is set before leaving so that later room infos do not reset the state.
		state = PvState.ExitWait;
		ExitExec();
	}

	/// <summary>
	/// 部屋の種類の結果ウィンドウ: リーグ戦 (査定中は査定結果), ギルド戦, 三チーム以上のバトルロイヤル,
	/// それ以外は二チームの勝敗.
	/// </summary>
	private GameObject CreateResultWindow()
	{
		if (isLeagueMode)
		{
			// In league mode, a room with inspection_ok shows the inspection result window, and
			// any other league room shows the normal league result.
			if (myRoomDetailInfo.inspection_ok)
			{
				return LeagueBattleInspectResultWindow.Create(teamRanks, myRoomDetailInfo).gameObject;
			}
			return LeagueBattleResultDetail.Create(teamRanks, myRoomDetailInfo).gameObject;
		}
		if (myRoomDetailInfo.TeamType == PvRuleElement.TeamType.GUILD)
		{
			return GvgResultDetail.Create(teamRanks).gameObject;
		}
		// More than two ranked teams, with spectators excluded, means a battle royal.
		if (teamRanks.Length > 2)
		{
			return PvBtlRoyalResultDetail.Create(teamRanks, myRoomDetailInfo).gameObject;
		}
		PvResult result = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, ResultPrefabPath).GetComponent<PvResult>();
		// The two-team window runs its setup as its own coroutine, so the setup lasts as long as
		// the window does.
		result.StartCoroutine(result.SetInfo(myRoomDetailInfo, myTeam));
		return result.gameObject;
	}

	/// <summary>
	/// チームを得点の高い順に並べた順位. 順位は自分より得点の高いチームの数に 1 を足したもので、同点は同じ順位.
	/// </summary>
	private static TeamRank[] RankTeams(PvpRoomTeamInfo[] teams)
	{
		if (teams == null)
		{
			return new TeamRank[0];
		}
		List<TeamRank> ranks = new List<TeamRank>();
		foreach (PvpRoomTeamInfo team in teams)
		{
			// The audience team is neither ranked nor counted as higher.
			if (team.team_type == GameConstants.TeamType.Audience)
			{
				continue;
			}
			// Each rank is 1 plus the number of non-audience teams that scored higher. For
			// example, scores of 50, 80 and 50 give ranks 2, 1 and 2.
			int rank = 1;
			foreach (PvpRoomTeamInfo other in teams)
			{
				if (other.team_type != GameConstants.TeamType.Audience && other.score > team.score)
				{
					rank++;
				}
			}
			ranks.Add(new TeamRank { teamInfo = team, rank = rank });
		}
		// A stable sort keeps the room's order among equal ranks.
		return ranks.OrderBy(teamRank => teamRank.rank).ToArray();
	}
#endregion

#region ServerResponce
	public override void ResponseNotify(PvpNotifyType in_type)
	{
		if (in_type == PvpNotifyType.PvpNotifyType_Start)
		{
			// Attack collisions left from the waiting phase are cleared for the player, the system
			// and every other player before damage is turned back on.
			PlayerController.inst.attackCollisionManager.Dispose();
			// Covers both the system's collisions and the collisions of every other player.
			GameSystem.inst.attackCollisionManager.Dispose();
			foreach (FieldPlayerController fieldPlayer in OPCManager.inst)
			{
				fieldPlayer.attackCollisionManager.Dispose();
			}
			NetManager.inst.isDamageAnnul = false;
			state = PvState.Playing;
			BattleStartUICreate();
			CountUICreate();
			// The full duration is counted from the moment of this notice.
			SetCountTime(Time.unscaledTime, myRoomDetailInfo.duration_sec);
			ResultCountSet();
		}
		else if (in_type == PvpNotifyType.PvpNotifyType_Finish)
		{
			state = PvState.End;
		}
		else if (in_type == PvpNotifyType.PvpNotifyType_Stop)
		{
			// Stop and CountDownStart both cancel the match, and only the message differs.
			StartCoroutine(PvCancel(StringTable.TableData.OPC_Cancel_Start));
		}
		else if (in_type == PvpNotifyType.PvpNotifyType_CountDownStart)
		{
			StartCoroutine(PvCancel(StringTable.TableData.OPC_Foe_Cancel_Start));
		}
	}

	/// <summary>
	/// 対戦が取り消されたことを知らせて退室する.
	/// </summary>
	private IEnumerator PvCancel(StringTable.TableData message)
	{
		// Non is set first, so a later finished-room info cannot move the match to End.
		state = PvState.Non;
		CountUIDelete();
		UIManager.DestroyExitButton();
		InformTextWindow.ShowText(StringTable.GetStringTable(message), false);
		// The message stays up for 3 seconds before the player leaves.
		yield return new WaitForSeconds(3f);
		ExitStart();
	}
#endregion

#region ElementCreate
	/// <summary>
	/// 右上のカウント (名前の付いたチームのイベントでは名前の欄のあるもの).
	/// </summary>
	protected override void CountUICreate()
	{
		// Only one panel exists at a time. CountUIDelete clears the reference, so the next call
		// builds a new panel.
		if (countPanel != null)
		{
			return;
		}
		if (isEvent201502PvP)
		{
			PvpCountPanel_Event201502 eventPanel = UIUtil.CreateUI<PvpCountPanel_Event201502>(EventCountPrefabPath, null);
			eventPanel.redResultNameLabel.text = RedResultName;
			eventPanel.blueResultNameLabel.text = BlueResultName;
			countPanel = eventPanel;
		}
		else
		{
			countPanel = UIUtil.CreateUI<PvpCountPanel>(CountPrefabPath, null);
		}
		UIManager.inst.mainUI.RegistPvpPanel(countPanel.gameObject);
		// A new panel shows the current scores at once, not only after the next update.
		ResultCountSet();
	}

	protected override void CountUIDelete()
	{
		if (countObj != null)
		{
			Destroy(countObj);
			countPanel = null;
		}
	}

	/// <summary>
	/// 得点の表示: 二チームはそれぞれの得点、三チーム以上は自分のチームの順位と得点.
	/// </summary>
	private void ResultCountSet()
	{
		PvpRoomTeamInfo[] teams = myRoomDetailInfo.teamInfoS;
		if (countPanel == null || teams == null || teams.Length < 2)
		{
			return;
		}
		string point = StringTable.GetStringTable(StringTable.TableData.P2V_CountText_TEN);
		// With two teams, or when watching, the labels show team 0's and team 1's scores, each
		// followed by the point suffix.
		if (teams.Length == 2 || myTeam < 0)
		{
			countPanel.redResultCountLabel.text = teams[0].score + point;
			countPanel.blueResultCountLabel.text = teams[1].score + point;
			return;
		}
		// With three or more teams, red shows the player's own rank, a suffix and the number of
		// teams, for example rank 2 of 4. Blue shows the player's own score.
		TeamRank mine = Array.Find(RankTeams(teams), teamRank => teamRank.teamInfo.team_type == teams[myTeam].team_type);
		countPanel.redResultCountLabel.text = mine.rank + StringTable.GetStringTable(StringTable.TableData.P2V_CountText_KI) + teams.Length;
		countPanel.blueResultCountLabel.text = teams[myTeam].score + point;
	}
#endregion

	/// <summary>
	/// 退室するか尋ねる. カウントが無くなれば尋ねずに閉じる.
	/// </summary>
	protected override IEnumerator ExitButtonExec(Action<bool> res)
	{
		GameObject yesNoWindow = GuildManager.CreateYesNoWindow(result => res(result),
			StringTable.GetStringTable(StringTable.TableData.Common_Confirmation_Title),
			StringTable.GetStringTable(StringTable.TableData.FieldPvp_To_Init),
			GameConstants.UI_ROOT_PATH);
		// The window stays while a count shows or the state is Stundby. Otherwise it is destroyed
		// at once, which ends the loop.
		while (yesNoWindow)
		{
			if (countObj || state == PvState.Stundby)
			{
				yield return null;
			}
			else
			{
				DestroyImmediate(yesNoWindow);
			}
		}
	}

	/// <summary>
	/// PvP の受付へ戻る.
	/// </summary>
	protected override void ExitExec()
	{
		// Moves the player to a random spot in the PvP reception field, using the centre position.
		CommonApi.MapchangeRandomPos(FieldSpecialInfo.SystemFieldPvpReception.fieldId, PV_RETURN_CENTER_POS);
	}
}
