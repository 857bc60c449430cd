/*
 * Runs one defense room on the client as a state machine built on the shared dungeon controller.
 * Create builds a single instance from the room detail, picks the opening music, and enters Create
 * while wait time remains or Playing when it does not. The per-state Exec overrides move Create to
 * Waiting after the display time and Waiting to Stundby when the countdown runs out. Server
 * notices in ResponseNotify start the fight, end it or begin the exit. The end coroutine shows
 * rewards, plays win or lose music and then calls ExitExec to return the player to the field
 * entrance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DefenseController : DungeonControllerSuperClass
{

	/// <summary>
	/// Entrance number that ExitExec combines with the last entered field number to find where the
	/// player is placed on leaving.
	/// </summary>
	private const byte DefenseEntranceNo = 19;

	public override RoomType roomType
	{
		get
		{
			return RoomType.Defense;
		}
	}

	protected override bool isMemberDisp
	{
		get
		{
			// Member counts are shown only for rooms that allow more than one participant.
			return myRoomDetailInfo.maximum_join > 1;
		}
	}

	public override bool enableNameColorChange
	{
		get
		{
			return false;
		}
	}

	public override bool isWatching
	{
		get
		{
			return false;
		}
	}

	public static DefenseController instance { get; private set; }

	private DefenseElement roomElement { get; set; }


	/// <summary>
	/// Chooses the track for entering the room. A positive wait time gives the pre-fight music and
	/// zero or less gives the fight music; for example waitTime_sec 30 gives preBgmName, and 0
	/// gives fightBgmName. Any other room mode or a null element returns null, which ChangeBgm
	/// resolves to the field's own music.
	/// </summary>
	public static string GetInitialBgmNameOrNull(PvpRoomDetailInfo roomDetail,DefenseElement defenseElement)
	{
		if(roomDetail.roomMode == PvpRoomMode.Defense && defenseElement != null)
		{
			if (roomDetail.waitTime_sec > 0)
			{
				return defenseElement.preBgmName;
			}
			else
			{
				return defenseElement.fightBgmName;
			}
		}

		return null;
	}

	/// <summary>
	/// Adds the room's music to the paths loaded with the map, each once, so that the field change
	/// finds the opening track among the loaded resources. Empty names stand for silence and the
	/// field's own music is loaded anyway, so neither is added.
	/// </summary>
	public static void AddLoadResourcePaths(DefenseElement defenseElement, System.Collections.Generic.List<string> paths, FieldElement fieldElement)
	{
		if (defenseElement == null)
		{
			return;
		}
		foreach (string bgmName in new string[] { defenseElement.preBgmName, defenseElement.fightBgmName, defenseElement.winBgmName, defenseElement.loseBgmName })
		{
			if (!string.IsNullOrEmpty(bgmName) && (fieldElement == null || bgmName != fieldElement.bgm_name) && !paths.Contains(bgmName))
			{
				paths.Add(bgmName);
			}
		}
	}

	/// <summary>
	/// Does nothing while an instance exists, so repeated calls keep the first room. AddComponent
	/// runs Awake at once, so instance is set before Init reads the room detail.
	/// </summary>
	public static void Create(PvpRoomDetailInfo _detailInfo)
	{
		if (!instance)
		{
			GameObject obj = new GameObject(Module.gxm<string>(277616128u));
			DefenseController defensecontroller = obj.AddComponent<DefenseController>();
			defensecontroller.Init(_detailInfo);
		}
	}

	protected override void Awake()
	{
		base.Awake();
		instance = this;
		// Stundby is only the starting value here; Init replaces it with Create or Playing.
		state = PvController.PvState.Stundby;
	}

	protected override void Update()
	{
		base.Update();
	}

	private void Init(PvpRoomDetailInfo _detailInfo)
	{
		// The element found here supplies all four music names used by the opening track, the
		// fight start and the result.
		roomElement = GlobalResources.GLOBAL_RESOURCES.defenseData.find(_detailInfo.any_master_id);

		myRoomDetailInfo = _detailInfo;

		lastBgmName = GetInitialBgmNameOrNull(_detailInfo, roomElement);

		// A positive wait time means the room is still gathering players, so the wait countdown
		// and participant list are set up; otherwise the fight is already under way.
		if (myRoomDetailInfo.waitTime_sec > 0)
		{
			state = PvController.PvState.Create;

			waitMsg = StringTable.GetStringTable(StringTable.TableData.PvpRoom_WaitMsg);

			SetCountTime(Time.unscaledTime, myRoomDetailInfo.waitTime_sec);

			ParticipantListSet(myRoomDetailInfo);
		}
		else
		{
			state = PvController.PvState.Playing;
		}

		RoomInfoUpdate(myRoomDetailInfo);
	}

	/// <summary>
	/// Adds each player's character number to participantList in the order the server sent them.
	/// The authority player is the stored authority number when it is nonzero, otherwise the first
	/// participant. The stored number is then reset to zero, so it is used only once.
	/// </summary>
	private void ParticipantListSet(PvpRoomDetailInfo _roomDetailInfo)
	{
		PvpRoomPalyerInfo player;

		PvpRoomPalyerInfo[] playerInfo = _roomDetailInfo.playerInfoS;

		for (int i = 0; i < playerInfo.Length; i++)
		{
			player = playerInfo[i];

			participantList.Add(player.character_no);
		}

		//自分がイベントインスタンスの主導権を持っていた場合に連動する
		authorityPlayer = NetManager.inst.instRoomAuthorityPlayerNo == 0 ? participantList[0] : NetManager.inst.instRoomAuthorityPlayerNo;
		int playerNo = PlayerController.inst.fieldPlayer.playerNo;

		NetManager.inst.instRoomAuthorityPlayerNo = 0;
	}

	protected override void RoomInfoUpdate(PvpRoomDetailInfo _info)
	{
		base.RoomInfoUpdate(_info);

		switch (state)
		{
			case PvController.PvState.Waiting:
				SetCountTime(Time.unscaledTime, myRoomDetailInfo.waitTime_sec);
				StartButtonCreate();
				MemberCountUICreate();
				UpdateMemberCountUI();
				break;
			case PvController.PvState.Playing:
				// The first argument is the current time shifted by the wait time: with a wait of
				// 30 and unscaledTime at 100 it is 130, and duration_sec is passed as the second
				// argument.
				SetCountTime(myRoomDetailInfo.waitTime_sec + Time.unscaledTime, myRoomDetailInfo.duration_sec);
				break;
		}
	}

	protected override void CreateStateExec()
	{
		// Once DISP_TIME seconds have passed since dispTime, the room moves to Waiting and gets
		// its exit button.
		if (Time.unscaledTime > dispTime + DISP_TIME)
		{
			dispTime = 0.0f;

			state = PvController.PvState.Waiting;

			CreateExitButton();
		}
	}

	protected override void WaitingStateExec()
	{
		// createdExitButton keeps the button from being created again each frame, and a dead
		// player gets none.
		if (!createdExitButton && !PlayerController.inst.isDead)
		{
			CreateExitButton();
		}

		CountUICreate();

		StartButtonCreate();

		MemberCountUICreate();

		int remain_time_sec = GetCountTime();

		// Zero remaining seconds is still displayed; only a negative value ends waiting.
		// ExitWaitStateExec, by contrast, exits at zero.
		if (remain_time_sec >= 0)
		{
			if (countLabel != null)
			{
				countLabel.text = GetCountTimeMinutesText(remain_time_sec, false);
			}
		}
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

	protected override void PlayingStateExec()
	{
		// A startButton that still exists marks the first Playing frame after waiting. It is
		// destroyed once and the countdown is shown; later frames only remove the member count
		// display.
		if (null != startButton)
		{
			Destroy(startButton);
			startButton = null;

			CountUICreate();

			int remain_time_sec = GetCountTime();

			countLabel.text = TechBattleManager.GetCountTimeMinutesText(remain_time_sec);
		}
		else
		{
			MemberCountUIDelete();
		}

		if (!PlayerController.inst.isDead && !createdExitButton)
		{
			CreateExitButton();
		}
	}

	protected override void EndStateExec()
	{
		// EndStateExec may run on every frame, so the flag starts the end coroutine only once.
		if (!m_endStateStart)
		{
			m_endStateStart = true;

			StartCoroutine(EndState());
		}
	}

	protected override void ExitWaitStateExec()
	{
		CountUICreate();

		int remain_time_sec = GetCountTime();

		// At zero or below the room is left, and state Non keeps ExitExec from being called again.
		if (remain_time_sec > 0)
		{
			if (countLabel != null)
			{
				countLabel.text = TechBattleManager.GetCountTimeMinutesText(remain_time_sec);
			}
		}
		else
		{
			CountUIDelete();

			ExitExec();

			state = PvController.PvState.Non;
		}
	}

	protected override IEnumerator StartButtonExec(System.Action<bool> resultAction)
	{
		GameObject dialog = GuildManager.CreateYesNoWindow(
			resultAction,
			StringTable.GetStringTable(StringTable.TableData.PvpRoom_StartBtnDialog_Title),
			StringTable.GetStringTable(StringTable.TableData.PvpRoom_StartBtnDialog_Text),
			GameConstants.UI_ROOT_PATH
			);

		while (dialog)
		{
			// If the count display disappears while the dialog is open, the dialog is destroyed
			// and the coroutine ends.
			if (!countObj)
			{
				Destroy(dialog);
				yield break;
			}

			yield return null;
		}

		yield break;
	}

	protected override IEnumerator ExitButtonExec(System.Action<bool> resultAction)
	{
		GameObject dialog = GuildManager.CreateYesNoWindow(
			resultAction,
			StringTable.GetStringTable(StringTable.TableData.PvpRoom_ExitBtnDialog_Title),
			StringTable.GetStringTable(StringTable.TableData.PvpRoom_ExitBtnDialog_Text),
			GameConstants.UI_ROOT_PATH
			);

		while (dialog)
		{
			// Unlike the start dialog, this one stays open in Stundby, where StundbyStateExec
			// removes the count display.
			if (!countObj && state != PvController.PvState.Stundby)
			{
				Destroy(dialog);
				yield break;
			}

			yield return null;
		}

		yield break;
	}

	protected override void ExitExec()
	{
		FieldEntranceElement entranceRet = GlobalResources.GLOBAL_RESOURCES.fieldEntranceData.find(NetManager.inst.LastEnteredFieldNo, DefenseEntranceNo);

		GameCommandApi.RequestCommand(Module.gxl<string>(1583885823u), new object[]{ NetManager.inst.LastEnteredFieldNo });

		// When no entrance matches, only the first command is sent and no move to an entrance is
		// requested.
		if (entranceRet != null)
		{
			GameCommandApi.RequestCommand(Module.gxm<string>(1440401534u), new object[] { entranceRet.field_no, entranceRet.position_x, entranceRet.position_y, entranceRet.position_z, entranceRet.angle });
		}
	}

	public override void ResponseNotify(PvpNotifyType _type)
	{
		// On Start, the attack collision managers of the local player, the game system and each
		// other player controller are disposed. The timer then restarts from now for the full
		// duration, and the fight music plays. Finish moves to End with a zero count; Stop begins
		// the exit.
		if (_type == PvpNotifyType.PvpNotifyType_Start)
		{
			state = PvController.PvState.Playing;

			BattleStartUICreate();

			CountUICreate();

			SetCountTime(Time.unscaledTime, myRoomDetailInfo.duration_sec);

			PlayerController.inst.attackCollisionManager.Dispose();

			GameSystem.inst.attackCollisionManager.Dispose();

			foreach (FieldPlayerController fieldController in OPCManager.inst)
			{
				fieldController.attackCollisionManager.Dispose();
			}

			ChangeBgm(roomElement.fightBgmName);
		}
		else if (_type == PvpNotifyType.PvpNotifyType_Finish)
		{
			state = PvController.PvState.End;

			SetCountTime(Time.unscaledTime, 0f);
		}
		else if (_type == PvpNotifyType.PvpNotifyType_Stop)
		{
			ExitStart();
		}
	}

	private void CreateExitButton()
	{
		UIManager.CreateExitButton(
			new UnityEngine.Events.UnityAction(OnExitButtonClick),
			StringTable.GetStringTable(StringTable.TableData.PvpRoom_ExitBtn)
			);
	}

	private IEnumerator EndState()
	{
		GameObject resultObj = new GameObject(Module.gxl<string>(148439911u));

		DefenseRewardControl resultControl = resultObj.AddComponent<DefenseRewardControl>();

		UIManager.MainUIVisible = false;

		DefenseRewardControl.ResultType result = DefenseRewardControl.ResultType.None;

		// Refreshes the room detail to read the winning team. If no value arrives, the older
		// detail is kept and its winTeamIndex decides the music.
		yield return CommonApi.PvpGetRoomDetailStart(delegate (PvpRoomDetailInfo? info) {
			if (info.HasValue) myRoomDetailInfo = info.Value;
		});

		//勝のBGM
		if (myRoomDetailInfo.winTeamIndex == 0)
		{
			ChangeBgm(roomElement.winBgmName);
		}
		//負のBGM
		else
		{
			ChangeBgm(roomElement.loseBgmName);
		}

		// The reward control reports its choice through this callback. The coroutine waits until
		// result leaves None and then leaves the room.
		resultControl.Init((DefenseRewardControl.ResultType res) => result = res, roomElement);

		yield return new WaitWhile(() => result == DefenseRewardControl.ResultType.None);

		ExitExec();
	}

	/// <summary>
	/// A null on either side is replaced by the current field's music, and the music changes only
	/// when the two names differ. An empty name fades the music out at once; any other name loads
	/// its resource and plays that object's AudioSource clip. Example: with lastBgmName null and
	/// bgmName set to the fight track, the current name becomes the field music, and the fight
	/// track loads if it differs.
	/// </summary>
	private void ChangeBgm(string bgmName)
	{
		SoundManager soundManager = SoundManager.inst;

		string currentBgmName = lastBgmName;

		// lastBgmName is set before the null substitution, so it stays null when null was
		// requested.
		lastBgmName = bgmName;

		if (bgmName == null || currentBgmName == null)
		{
			FieldElement fieldElement = GlobalResources.GLOBAL_RESOURCES.fieldData.find(NetManager.inst.channelFieldNo);
			if (fieldElement != null)
			{
				if (bgmName == null)
				{
					bgmName = fieldElement.bgm_name;
				}

				if (currentBgmName == null)
				{
					currentBgmName = fieldElement.bgm_name;
				}
			}
		}

		if (bgmName != null && currentBgmName != bgmName)
		{
			if (bgmName.Length == 0)
			{
				soundManager.BgmFadeOut(0f);
			}
			else
			{
				AssetBundleManager.LoadResourceStart(delegate (string errorText, Object loadedResource)
				{
					if (loadedResource != null)
					{
						AudioSource audioSource = ((GameObject)loadedResource).GetComponent<AudioSource>();

						soundManager.PlayBgm(audioSource.clip, true);
					}
				},
				bgmName);
			}
		}
	}

	private string lastBgmName;

	bool m_endStateStart;
}
