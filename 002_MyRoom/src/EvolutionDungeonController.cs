/*
 * Builds and runs an evolution dungeon room as a single scene object. Create makes it once from
 * the room details, and Init fills the participant list, picks the authority player and starts
 * either the waiting countdown or play. Server notifications then move the state from Create to
 * Playing to End, or begin the exit on Stop. Leaving sends a leavePvp command toward the last
 * field's dungeon entrance, and Delete clears the static instance so Create can build again.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 進化ダンジョン管理コンポーネント
/// </summary>
public class EvolutionDungeonController : DungeonControllerSuperClass
{
	// 部屋を作った本人が最初に入る時に立てる. 入室で一度だけ使って戻す.
	public static bool isAuthorFirstEnter = false;

	public static EvolutionDungeonController m_inst;

	public override RoomType roomType { get { return RoomType.Evolution; } }

	// 二人以上入れる部屋だけ参加人数を出す
	protected override bool isMemberDisp { get { return 1 < myRoomDetailInfo.maximum_join; } }

	public override bool enableNameColorChange { get { return false; } }

	public override bool isWatching { get { return false; } }

	/// <summary>
	/// 生成. 既にあれば何もしない.
	/// </summary>
	public static IEnumerator Create(PvpRoomDetailInfo in_roomDetailInfo)
	{
		// Returning here keeps a second call from adding another controller while m_inst still
		// refers to the existing one.
		if (m_inst != null)
		{
			yield break;
		}
		var gameObj = new GameObject("EvolutionDungeonController");
		gameObj.AddComponent<EvolutionDungeonController>().Init(in_roomDetailInfo);
	}

	/// <summary>
	/// 初期化. 待ち時間が無ければすぐにプレイ中、あれば開始待ち.
	/// </summary>
	private void Init(PvpRoomDetailInfo in_roomDetailInfo)
	{
		m_inst = this;
		myRoomDetailInfo = in_roomDetailInfo;

		// 参加者リスト. 作った本人が最初に入った時は自分が権限者、それ以外は先頭の参加者.
		foreach (PvpRoomPalyerInfo info in in_roomDetailInfo.playerInfoS)
		{
			participantList.Add(info.character_no);
		}
		// The flag is cleared at once, so only the first Init after it is set makes the local
		// player the authority player.
		if (isAuthorFirstEnter)
		{
			isAuthorFirstEnter = false;
			authorityPlayer = PlayerController.inst.fieldPlayer.playerNo;
		}
		else if (participantList.Count > 0)
		{
			authorityPlayer = participantList[0];
		}

		// Example: a waitTime_sec of 0 starts play at once with a duration_sec countdown; a
		// waitTime_sec of 30 counts 30 seconds in Create, and play starts on the Start
		// notification.
		if (in_roomDetailInfo.waitTime_sec <= 0)
		{
			state = PvController.PvState.Playing;
			BattleStartUICreate();
			CountUICreate();
			SetCountTime(Time.unscaledTime, in_roomDetailInfo.duration_sec);
		}
		else
		{
			state = PvController.PvState.Create;
			SetCountTime(Time.unscaledTime, in_roomDetailInfo.waitTime_sec);
		}
	}

	public override void ResponseNotify(PvpNotifyType in_type)
	{
		if (in_type == PvpNotifyType.PvpNotifyType_Start)
		{
			state = PvController.PvState.Playing;
			BattleStartUICreate();
			CountUICreate();
			SetCountTime(Time.unscaledTime, myRoomDetailInfo.duration_sec);
		}
		else if (in_type == PvpNotifyType.PvpNotifyType_Finish)
		{
			state = PvController.PvState.End;
		}
		else if (in_type == PvpNotifyType.PvpNotifyType_Stop)
		{
			ExitStart();
		}
	}

	// 対戦中は残り時間を表示する
	protected override void PlayingStateExec()
	{
		if (countLabel != null)
		{
			countLabel.text = GetCountTimeMinutesText(GetCountTime());
		}
	}

	/// <summary>
	/// 最後にいたフィールドのダンジョン入口へ戻る. 入口が無ければフィールド番号だけ送る.
	/// </summary>
	protected override void ExitExec()
	{
		FieldEntranceElement fieldEntEle = GlobalResources.GLOBAL_RESOURCES.fieldEntranceData.find(NetManager.inst.LastEnteredFieldNo, GameConstants.GetDungeonEntranceNo());
		if (fieldEntEle == null)
		{
			GameCommandApi.RequestCommand("leavePvp", NetManager.inst.LastEnteredFieldNo);
			return;
		}
		GameCommandApi.RequestCommand("leavePvp", fieldEntEle.field_no, fieldEntEle.position_x, fieldEntEle.position_y, fieldEntEle.position_z, fieldEntEle.angle);
	}

	public override void Delete()
	{
		// Cleared so that a later Create builds a new controller instead of returning early.
		m_inst = null;
		base.Delete();
	}
}
