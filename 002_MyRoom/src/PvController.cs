using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Controller of a PvP room (solo, team or guild): the match state, the room's rule (fixed
/// avatars and shortcuts per team) and the team ranking at the end.
/// </summary>
public class PvController : DungeonControllerSuperClass
{
	/// <summary>
	/// 対戦の状態.
	/// </summary>
	public enum PvState
	{
		Non,
		Create,
		Waiting,
		Stundby,
		Playing,
		End,
		ExitWait,
		Opened_,
	}

	/// <summary>
	/// 結果のチーム順位.
	/// </summary>
	public struct TeamRank
	{
		public PvpRoomTeamInfo teamInfo;
		public int rank;
	}

	/// <summary>対戦後にロビーへ戻る位置.</summary>
	public static readonly Vector3 PV_RETURN_CENTER_POS = Vector3.zero;

	public static PvController m_inst;

	/// <summary>PvP の部屋にいる間 true.</summary>
	public static bool isEnable
	{
		get { return m_inst != null; }
	}

	private PvRuleElement ruleElement;

	private int myTeam = -1;

	public override RoomType roomType { get { return RoomType.PvGv; } }
	protected override bool isMemberDisp { get { return true; } }
	public override bool enableNameColorChange { get { return IsGamePlaying(); } }
	public override bool isWatching { get { return myTeam < 0; } }

	public bool isLeagueMode { get { return myRoomDetailInfo.roomMode == PvpRoomMode.League; } }

	public bool isEvent201502PvP { get { return false; } }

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
		get { return ruleElement != null && (ruleElement.team1ShortcutNo != 0 || ruleElement.team2ShortcutNo != 0); }
	}

	protected override void Awake()
	{
		base.Awake();
		m_inst = this;
	}

	protected virtual void OnDestroy()
	{
		if (m_inst == this)
		{
			m_inst = null;
		}
	}

	/// <summary>
	/// 部屋のコントローラーを作る.
	/// </summary>
	public static IEnumerator CreatePvController(PvpRoomDetailInfo in_roomDetailInfo)
	{
		if (m_inst != null)
		{
			yield break;
		}
		GameObject obj = new GameObject("PvController");
		PvController controller = obj.AddComponent<PvController>();
		controller.myRoomDetailInfo = in_roomDetailInfo;
		controller.beforeRoomPlayerInfoS = in_roomDetailInfo.playerInfoS;
		controller.ruleElement = GlobalResources.GLOBAL_RESOURCES.pvRuleData.findMapNo(in_roomDetailInfo.map_no, (byte)in_roomDetailInfo.TeamType);
		controller.myTeam = controller.GetTeamIndex(PlayerController.inst.fieldPlayer.teamType);
		controller.waitMsg = StringTable.GetStringTable(StringTable.TableData.Common_Waiting);

		// As in the other room controllers: waitTime_sec counts down to the start and
		// duration_sec from there to the end.
		if (in_roomDetailInfo.waitTime_sec > 0)
		{
			controller.state = PvState.Create;
			controller.SetCountTime(Time.unscaledTime, in_roomDetailInfo.waitTime_sec);
		}
		else if (in_roomDetailInfo.waitTime_sec + in_roomDetailInfo.duration_sec > 0)
		{
			controller.state = PvState.Playing;
			controller.SetCountTime(Time.unscaledTime, in_roomDetailInfo.duration_sec + in_roomDetailInfo.waitTime_sec);
		}
		else
		{
			controller.state = PvState.End;
			controller.SetCountTime(Time.unscaledTime, 0);
		}
	}

	/// <summary>
	/// ギルド戦の部屋に自分のギルドのメンバーが既に上限まで入っているか.
	/// </summary>
	public static IEnumerator IsGuildMemberJoinCount(Action<bool> res, PvpRoomDetailInfo in_roomDetailInfo)
	{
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
				foreach (PvpRoomPalyerInfo player in in_roomDetailInfo.playerInfoS)
				{
					if (player.team_type == team.team_type)
					{
						count++;
					}
				}
			}
		}
		res(count >= GUILD_MAX_JOIN_MEMBER);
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
		int typeId = GetTeamIndex(teamType) == 0 ? ruleElement.team1PlayerTypeId : ruleElement.team2PlayerTypeId;
		switch (GetTeamPlayerType(teamType))
		{
			case PvRuleElement.PlayerType.Avatar:
				AvatarsElement avatar = Array.Find(GlobalResources.GLOBAL_RESOURCES.avatarsData.elements, element => element.id == typeId);
				if (avatar != null)
				{
					yield return AvatarUtil.SetFixedAvatarTask(avatar, target);
				}
				break;
			case PvRuleElement.PlayerType.Monster:
				Monster monster = GlobalResources.GLOBAL_RESOURCES.monsterData.find(typeId);
				if (monster != null)
				{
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
		if (myRoomDetailInfo.teamInfoS == null || index >= myRoomDetailInfo.teamInfoS.Length)
		{
			return string.Empty;
		}
		return myRoomDetailInfo.teamInfoS[index].team_type.ToString();
	}
}
