/*
 * Runs a technical-battle room. The static Create coroutine builds the controller from the room
 * detail info, picks its first state and count timer, and fills the participant list and authority
 * player. The overridden state handlers then manage the count, start, exit and member-count UI as
 * the state moves from waiting to playing to end or exit. ResponseNotify advances the state on
 * server start, finish and stop notices. The static freeWayStartTime is shared across controllers,
 * so later floors of a type-3 course keep the clock started on the first floor. Rewards gathered
 * through AddRewardItem are exposed for the result display.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;
using UGUI.DungeonController;

public class TechBattleRoomController : DungeonControllerSuperClass
{
	/// <summary>
	/// Immutable record of one reward (id, count and inventory type), built only by AddRewardItem.
	/// </summary>
	public class RewardInfo
	{
		public readonly int id;
		public readonly int cnt;
		public readonly InventoryType inventory_type;

		public RewardInfo(int id, int cnt, InventoryType inventory_type)
		{
			this.id = id;
			this.cnt = cnt;
			this.inventory_type = inventory_type;
		}
	}

    const string CountPanel2ndPath = "UGUI/DungeonController/CountPanel2nd";
    const string CountPanel2ndMultiRushPath = "UGUI/DungeonController/CountPanel2nd_MultiRush";

    /// <summary>
    /// Set both in Awake and in Create, and Create returns early while it is non-null, so Create
    /// makes only one controller at a time.
    /// </summary>
    private static TechBattleRoomController s_instance = null;

    private bool _isMemberDisp = false;
    protected override bool isMemberDisp { get { return _isMemberDisp; } }

    /// <summary>
    /// Read once by ParticipantListSet: when true it is reset and the first listed participant
    /// becomes authority, without moving the local player or reading a pending authority number.
    /// </summary>
    public static bool isAuthorFirstEnter = false;
    /// <summary>
    /// Static, so it outlives a controller. It is set to Time.unscaledTime when a type-3 course
    /// starts on its first floor and reused as the count start on later floors; other types reset
    /// it to 0, and RoomInfoUpdate treats any value above 0 as "continue that clock".
    /// </summary>
    private static float freeWayStartTime = 0f;
    public override RoomType roomType { get { return RoomType.TechBattle; } }

    public override bool enableNameColorChange { get { return false; } }

    public override bool isWatching { get { return false; } }

    public static TechBattleRoomController instance { get { return s_instance; } }

    /// <summary>
    /// Makes EndStateExec start the EndState coroutine only once, however many frames stay in End.
    /// </summary>
    bool m_endStateStart = false;
    /// <summary>
    /// Filled lazily in PlayingStateExec; Count2ndUICreate reads its isMultiRush flag, and in this
    /// class it is reached only after that lookup succeeded.
    /// </summary>
    TechnicalBattleElement m_TechBattleElement;

    /// <summary>
    /// Kill and remaining counts are written from outside through write-only properties and read
    /// only when the second count label is built.
    /// </summary>
    int m_MobKillCount;
    int m_MobRemainCount;
    int m_MobMyKillCount;

    List<RewardInfo> m_rewardItemList = new List<RewardInfo>();

    public int MobKillCount { set { m_MobKillCount = value; } }
    public int MobRemainCount { set { m_MobRemainCount = value; } }
    public int MobMyKillCount { set { m_MobMyKillCount = value; } }
    public List<RewardInfo> RewardItemList { get { return m_rewardItemList; } }


    /// <summary>
    /// Sets the starting state and timer. On later floors of a type-3 course the state starts at
    /// Stundby; a positive wait asks the server to force-start, otherwise play begins at once, and
    /// the timer runs duration_sec from the saved freeWayStartTime. Otherwise a positive wait gives
    /// Create with a wait message, else Playing, and the timer counts waitTime_sec from now, e.g.
    /// 30 gives a 30-second countdown.
    /// </summary>
    static public IEnumerator Create(PvpRoomDetailInfo _roomDetailInfo)
    {
        if (TechBattleRoomController.instance != null)
            yield break;

        GameObject gameObject = new GameObject("TechBattleRoomController");
        TechBattleRoomController techBattleRoomController = gameObject.AddComponent<TechBattleRoomController>();
        TechBattleRoomController.s_instance = techBattleRoomController;     //カレがAwakeで入れないとOPCManagerでエラーに。
        if (techBattleRoomController == null)
            yield break;

        TechnicalBattleElement techBattleElement = GlobalResources.GLOBAL_RESOURCES.technicalBattleData.find(_roomDetailInfo.any_master_id);
        bool isMultiRush = techBattleElement.type == 3 && _roomDetailInfo.floor_id > 1;

        if (isMultiRush)
        {
            TechBattleRoomController.instance.state = PvController.PvState.Stundby;
            if (_roomDetailInfo.waitTime_sec > 0)
            {
                CommonApi.PvpForceStart((dst) =>
                {
                });
            }
            else
            {
                TechBattleRoomController.instance.state = PvController.PvState.Playing;
            }
            TechBattleRoomController.instance.SetCountTime(TechBattleRoomController.freeWayStartTime, _roomDetailInfo.duration_sec);
        }
        else
        {
            if (_roomDetailInfo.waitTime_sec > 0)
            {
                TechBattleRoomController.instance.state = PvController.PvState.Create;
                TechBattleRoomController.instance.waitMsg = StringTable.GetStringTable(StringTable.TableData.STR_TBI_TECHBATTLE_WAIT);
            }
            else
            {
                TechBattleRoomController.instance.state = PvController.PvState.Playing;
            }

            if (techBattleElement.type == 3)
            {
                TechBattleRoomController.freeWayStartTime = Time.unscaledTime;
            }
            else
            {
                TechBattleRoomController.freeWayStartTime = 0f;
            }
            TechBattleRoomController.instance.SetCountTime(Time.unscaledTime, _roomDetailInfo.waitTime_sec);
        }

        // The member display is shown only for multi or guild courses.
        techBattleRoomController._isMemberDisp = techBattleElement.isMultiCourse || techBattleElement.isGuildCourse;

        TechBattleRoomController.instance.ParticipantListSet(_roomDetailInfo);
        TechBattleRoomController.instance.RoomInfoUpdate(_roomDetailInfo);
    }
	protected override void Awake()
	{
		base.Awake();
		s_instance = this;

		m_rewardItemList.Clear();
	}

    protected override void Update()
    {
        base.Update();
    }

    /// <summary>
    /// Appends each player's character_no. Unless this is the author's first entry, the local
    /// player's number is removed and re-added so it sits last, and a pending authority number from
    /// NetManager is used once and cleared. With none pending, the first participant becomes
    /// authority: players 5, 8, 3 with local 8 give 5, 3, 8 and authority 5.
    /// </summary>
    void ParticipantListSet(PvpRoomDetailInfo _roomDetailInfo)
    {
        PvpRoomPalyerInfo[] pvPlayerInfo = _roomDetailInfo.playerInfoS;
        for (int i = 0; i < pvPlayerInfo.Length; i++)
        {
            PvpRoomPalyerInfo info = pvPlayerInfo[i];
            participantList.Add(info.character_no);
        }
        int myPlayerNo = PlayerController.inst.fieldPlayer.playerNo;
        if (isAuthorFirstEnter)
        {
            isAuthorFirstEnter = false;
        }
        else
        {
            participantList.Remove(myPlayerNo);
            participantList.Add(myPlayerNo);

            authorityPlayer = NetManager.inst.instRoomAuthorityPlayerNo;
            if (authorityPlayer != 0)
            {
                NetManager.inst.instRoomAuthorityPlayerNo = 0;
                return;
            }
        }

        authorityPlayer = participantList[0];
    }

    /// <summary>
    /// While waiting, this rebuilds the start and member UI and restarts the wait countdown. While
    /// playing, the clock runs from freeWayStartTime if it is set, else from now plus the wait;
    /// with waitTime_sec 10 and duration_sec 300 the 300 seconds begin 10 seconds from now.
    /// </summary>
    protected override void RoomInfoUpdate(PvpRoomDetailInfo _info)
    {
        base.RoomInfoUpdate(_info);
        if (state == PvController.PvState.Waiting)
        {
            StartButtonCreate();
            MemberCountUICreate();
            SetCountTime(Time.unscaledTime, myRoomDetailInfo.waitTime_sec);
            UpdateMemberCountUI();
        }
        else if (state == PvController.PvState.Playing)
        {
            if (TechBattleRoomController.freeWayStartTime > 0)
            {
                SetCountTime(TechBattleRoomController.freeWayStartTime, myRoomDetailInfo.duration_sec);
            }
            else
            {
                SetCountTime(Time.unscaledTime + myRoomDetailInfo.waitTime_sec, myRoomDetailInfo.duration_sec);
            }
        }
    }

    protected override void CreateStateExec()
    {
        // Stays in Create until DISP_TIME has passed since dispTime.
        if (Time.unscaledTime <= dispTime + DISP_TIME)
            return;
        dispTime = 0;

        CreateExitButton();

        state = PvController.PvState.Waiting;

    }
    protected override void WaitingStateExec()
    {
        // Damage is annulled while waiting; PlayingStateExec lifts it again.
        if (!NetManager.inst.isDamageAnnul)
        {
            NetManager.inst.isDamageAnnul = true;
        }

        if (!createdExitButton && !PlayerController.inst.isDead)
        {
            CreateExitButton();
        }

        // The start button is rebuilt together with the count UI whenever that UI is missing.
        if (countObj == null)
        {
            CountUICreate();
            StartButtonCreate();
        }
        MemberCountUICreate();

        int timerTime = GetCountTime();
        if (timerTime >= 0)
        {
            if (countLabel != null)
            {
                countLabel.text = DungeonControllerSuperClass.GetCountTimeMinutesText(timerTime);
            }
        }
        //開始したら、降参待ちに変更する。
        else
        {
            CountUIDelete();
            MemberCountUIDelete();
            state = PvController.PvState.Stundby;
        }
    }

    protected override void StundbyStateExec()
    {
        CountUIDelete();
        MemberCountUIDelete();
    }

    /// <summary>
    /// Runs each frame of play. Types 1 and 2 show a countdown and kill counts, type 4 shows
    /// elapsed time and remaining mobs, and any other type shows only elapsed time.
    /// </summary>
    protected override void PlayingStateExec()
    {
        if (startButton != null)
        {
            Destroy(startButton);
        }
        MemberCountUIDelete();

        if (NetManager.inst.isDamageAnnul)
        {
            NetManager.inst.isDamageAnnul = false;
        }

        if (!createdExitButton && !PlayerController.inst.isDead)
        {
            CreateExitButton();
        }

        CountUICreate();

        if (m_TechBattleElement == null)
        {
            m_TechBattleElement = GlobalResources.GLOBAL_RESOURCES.technicalBattleData.find(myRoomDetailInfo.any_master_id);
        }
        if (m_TechBattleElement == null)
            return;

        if (m_TechBattleElement.type == 1 || m_TechBattleElement.type == 2)
        {
            bool isMultiRush = m_TechBattleElement.isMultiRush;

            int timer = GetCountTime();
            countLabel.text = DungeonControllerSuperClass.GetCountTimeMinutesText(timer);

            Count2ndUICreate();

            // Multi rush shows only the total kill count; other courses show the player's own
            // kills against the total.
            if (isMultiRush)
            {
                count2ndLabel.text =
                    StringTable.Format(StringTable.TableData.STR_TBI_TECHBATTLE_KILL2, m_MobKillCount.ToString(), StringTable.GetStringTable(StringTable.TableData.STR_PY_FB));
            }
            else
            {
                count2ndLabel.text =
                    StringTable.Format(StringTable.TableData.STR_TBI_TECHBATTLE_KILL, m_MobMyKillCount, m_MobKillCount, StringTable.GetStringTable(StringTable.TableData.STR_PY_FB));
            }
        }
        else if (m_TechBattleElement.type == 4)
        {
            float countTime = GetPlayCountTime();
            countLabel.text = TechBattleManager.GetCountTimeText(countTime);

            Count2ndUICreate();

            count2ndLabel.text =
                StringTable.GetStringTable(StringTable.TableData.STR_TBI_TECHBATTLE_GUILD) + ":" + m_MobRemainCount.ToString();
        }
        else
        {
            float countTime = GetPlayCountTime();
            countLabel.text = TechBattleManager.GetCountTimeText(countTime);
        }
    }

    protected override void EndStateExec()
    {
        if (!m_endStateStart)
        {
            m_endStateStart = true;
            StartCoroutine(EndState());
        }
    }
    /// <summary>
    /// Counts down before leaving. Unlike waiting, a count of exactly 0 already ends it; the state
    /// is moved to Non before ExitExec so the room leaves ExitWait first.
    /// </summary>
    protected override void ExitWaitStateExec()
    {
		CountUICreate();

		int timer = GetCountTime();

		if (timer > 0)
		{
			if (countLabel != null)
			{
				countLabel.text = DungeonControllerSuperClass.GetCountTimeMinutesText(timer);
			}
		}
		else
		{
			CountUIDelete();

			state = PvController.PvState.Non;

			ExitExec();
		}
	}
	/// <summary>
	/// On start, the state becomes Playing and the timer runs duration_sec from now. Later type-3
	/// floors replace that with the saved start, while a first type-3 floor records it. The
	/// player's, the game system's and each OPC's attack collision managers are then disposed.
	/// Finish moves to End and stop begins the exit.
	/// </summary>
	public override void ResponseNotify(PvpNotifyType _type)
	{
        if (_type == PvpNotifyType.PvpNotifyType_Start)
        {
            TechnicalBattleElement techBattleElement = GlobalResources.GLOBAL_RESOURCES.
                technicalBattleData.find(myRoomDetailInfo.any_master_id);
            bool isMultiRush = techBattleElement.type == 3 && myRoomDetailInfo.floor_id > 1;

            state = PvController.PvState.Playing;
            if (!isMultiRush)
            {
                BattleStartUICreate();
            }

            CountUICreate();

            SetCountTime(Time.unscaledTime, myRoomDetailInfo.duration_sec);
            if (techBattleElement.type == 3)
            {
                if (isMultiRush)
                {
                    SetCountTime(freeWayStartTime, myRoomDetailInfo.duration_sec);
                }
                else
                {
                    freeWayStartTime = Time.unscaledTime;
                }
            }

            PlayerController.inst.attackCollisionManager.Dispose();
            GameSystem.inst.attackCollisionManager.Dispose();

            foreach (var item in OPCManager.inst)
            {
                item.attackCollisionManager.Dispose();
            }
        }
        else if (_type == PvpNotifyType.PvpNotifyType_Finish)
        {
            state = PvController.PvState.End;
        }
        else if (_type == PvpNotifyType.PvpNotifyType_Stop)
        {
            ExitStart();
        }
	}

	/// <summary>
	/// Forwards the yes/no answer, and closes the prompt itself once the count UI disappears, so it
	/// cannot outlive the countdown.
	/// </summary>
	protected override IEnumerator StartButtonExec(Action<bool> _res)
	{
		GameObject obj = GuildManager.CreateYesNoWindow(

		    isOk => _res(isOk),
            StringTable.GetStringTable(StringTable.TableData.STR_PARTY_MEMBER_WAIT2),
			StringTable.GetStringTable(StringTable.TableData.STR_TBI_TECHBATTLE_YES), GameConstants.UI_ROOT_PATH);

		while (obj)
		{
			if (!countObj)
			{
				DestroyImmediate(obj);
				yield break;
			}
			yield return null;
		}
	}

	/// <summary>
	/// Like the start prompt, but it is kept open in Stundby even when the count UI is gone.
	/// </summary>
	protected override IEnumerator ExitButtonExec(Action<bool> _res)
	{
		GameObject obj = GuildManager.CreateYesNoWindow(flag => _res(flag), 
			StringTable.GetStringTable(StringTable.TableData.STR_TEA_EXIT_CAUTION),
			StringTable.GetStringTable(StringTable.TableData.STR_TBI_TECHBATTLE_NO),
			GameConstants.UI_ROOT_PATH);

		while (obj)
		{
			if (!countObj && state != PvController.PvState.Stundby)
			{
				DestroyImmediate(obj);
				yield break;
			}
			yield return null;
		}
	}
    /// <summary>
    /// Seconds elapsed since countStartTime, counting up rather than down.
    /// </summary>
    float GetPlayCountTime()
    {
        return Time.unscaledTime - countStartTime;
    }

    /// <summary>
    /// Needs the main count panel and builds at most one second panel, choosing the prefab by multi
    /// rush.
    /// </summary>
    protected override void Count2ndUICreate()
    {
        if (!countObj) return;
        if (count2ndObj) return;

        bool isMultiRush = m_TechBattleElement.isMultiRush;
        string path = isMultiRush ? CountPanel2ndMultiRushPath : CountPanel2ndPath;
        countPanel2nd = UGUI.UIUtil.CreateUI<UGUI.DungeonController.CountPanel>(path);
        UIManager.inst.mainUI.RegistPvpPanel(countPanel2nd.gameObject);
    }

    /// <summary>
    /// Clearing the property makes count2ndObj null again, so a later create can rebuild the panel.
    /// </summary>
    protected override void Count2ndUIDelete()
    {
        if (count2ndObj)
        {
            Destroy(count2ndObj);
            countPanel2nd = null;
        }
    }

    UGUI.DungeonController.CountPanel countPanel2nd { get; set; }
    /// <summary>
    /// Unity's object truth test also turns a destroyed panel into null here.
    /// </summary>
    protected override GameObject count2ndObj { get { return countPanel2nd ? countPanel2nd.gameObject : null; } }
    protected override Text count2ndLabel { get { return countPanel2nd.countLabel; } }

    /// <summary>
    /// Looks up an entrance for the last entered field. If one is found, leavePvp gets its field,
    /// position and angle; otherwise it gets only the field number.
    /// </summary>
    protected override void ExitExec()
    {
        FieldEntranceElement fieldEntranceElement = GlobalResources.GLOBAL_RESOURCES.fieldEntranceData.find(NetManager.inst.LastEnteredFieldNo, 14);
        if (fieldEntranceElement == null)
        {
            GameCommandApi.RequestCommand("leavePvp", new object[] { NetManager.inst.LastEnteredFieldNo, });
            return;
        }

        GameCommandApi.RequestCommand("leavePvp",
            new object[] 
            {
                fieldEntranceElement.field_no,
                fieldEntranceElement.position_x,
                fieldEntranceElement.position_y,
                fieldEntranceElement.position_z,
                fieldEntranceElement.angle,
            });
    }
    void CreateExitButton()
    {
        UIManager.CreateExitButton(OnExitButtonClick, StringTable.GetStringTable(StringTable.TableData.STR_TBI_TECHBATTLE_SURRENDER));
    }

    /// <summary>
    /// Hides the main UI, opens the result window for this course, polls each frame until the
    /// window is gone, then leaves the room.
    /// </summary>
    IEnumerator EndState()
	{
		UIManager.MainUIVisible = false;
		var win = TechBattleResultWindow.Create(myRoomDetailInfo.any_master_id);
		while (win != null)
		{
			yield return null;
		}
		ExitExec();
	}

    /// <summary>
    /// Appends one entry per call; the same item added twice gives two entries.
    /// </summary>
    public void AddRewardItem(int itemNo, int cnt, InventoryType inventoryType)
    {
        m_rewardItemList.Add(new RewardInfo(itemNo, cnt, inventoryType));
    }
}
