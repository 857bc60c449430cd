/*
 * Runs a fort-siege battle room as a single-instance component. The static Create coroutine builds
 * the controller and finds the fort that owns the current channel field. It then fetches that
 * fort's live info and the player's alliance, and marks the player as attacker when the fort owner
 * differs. CreateStateExec shows the floor objective and switches to Playing, and PlayingStateExec
 * keeps the exit button and count panel alive and ticks the remaining battle time. Crystal-break
 * and finish messages freeze play, set ExitWait and leave the field after five seconds. Guardian
 * revival chains several server calls, a cost dialog and an optional countdown before requesting
 * rebirth.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UGUI;
using UGUI.DungeonController;
using UnityEngine;

/// <summary>
/// 砦攻略のバトルコントローラー
/// </summary>
public class TowerAttackController : DungeonControllerSuperClass
{
	public override RoomType roomType { get { return RoomType.TowerAttack; } }
	private const string CountPrefabPath = "UGUI/DungeonController/PvpCountPanel";
	protected override bool isMemberDisp { get { return false; } }
	public override bool enableNameColorChange { get { return true; } }
	private GameObject countPre = null;
	public override bool isWatching { get { return false; } }

	/// <summary>
	/// Singleton reference set by Create and Awake and cleared in OnDestroy; Create does nothing
	/// while it is non-null, so a new controller can only be built after the old one is destroyed.
	/// </summary>
	public static TowerAttackController m_inst = null;
	/// <summary>
	/// Captured once in Awake from the channel field; floor lookup, revive-object filtering and the
	/// finish message all use this value, not the live channel.
	/// </summary>
	private int m_NowFieldNo = 0;
	private int m_FortNo = 0;
	/// <summary>
	/// Seconds accumulated by TimeUpdate since the last fort refresh; the 300-second threshold
	/// there equals GET_SERVER_TIME_INTERVAL.
	/// </summary>
	private float m_GetServerTimeCnt = 0;
	/// <summary>
	/// Awake sets this to true, and Create then overwrites it once alliance data arrives.
	/// </summary>
	private bool m_isAttackGuild = false;
	const int START_INVINCIBLE_TIME = 2;
	const int GET_SERVER_TIME_INTERVAL = 5 * 60;      // サーバータイム取得間隔（秒）
	const int REVIVE_COUNT_TIME = 10;
	const float EXIT_WAIT_TIME = 5f;
	public const float SIEGE_RADER_RANGE_LONG = 100f;
	CountDownUI m_CountUI = null;
	FieldPlayerController m_ReviveObject = null;
	private SiegeTimeTableElement m_SiegeTimeTable;
	private SiegeFortSimpleInfo m_NowFortInfo;
	private AllianceData m_MyAllienceData;
	/// <summary>
	/// Local countdown, reseeded from the server's battle_rest_time every time NowFortInfo is
	/// assigned and reduced by frame time in between.
	/// </summary>
	private TimeSpan m_RemainTime;

	protected UGUI.DungeonController.PvpCountPanel countPanel { get; set; }
	private UnityEngine.UI.Text redResultCountLabel { get { return countPanel.redResultCountLabel; } }
	private UnityEngine.UI.Text blueResultCountLabel { get { return countPanel.blueResultCountLabel; } }
	protected override UnityEngine.UI.Text countLabel { get { return countPanel.countLabel; } }
	protected override GameObject countObj { get { return countPanel == null ? null : countPanel.gameObject; } }

	public PvController.PvState GetPvState()
	{
		return state;
	}

	public SiegeTimeTableElement TimeTable
	{
		get{return m_SiegeTimeTable;}
		set{ m_SiegeTimeTable = value;}
	}

	/// <summary>
	/// True in both Playing and End, so "playing" here includes the finished state.
	/// </summary>
	public bool IsGamePlaying()
	{
		if (state == PvController.PvState.Playing)
		{
			return true;
		}
		if (state == PvController.PvState.End)
		{
			return true;
		}
		return false;
	}

	public int FortNo
	{
		get { return m_FortNo; }
		set { m_FortNo = value; }
	}

	public SiegeFortSimpleInfo NowFortInfo
	{
		get { return m_NowFortInfo; }
		set
		{
			m_NowFortInfo = value;
			// Reseeding here means each periodic UpdateFortInfo refresh corrects any drift in the
			// frame-based countdown.
			m_RemainTime = m_NowFortInfo.battle_rest_time;
		}
	}

	public bool IsAttackGuild
	{
		get { return m_isAttackGuild; }
		set { m_isAttackGuild = value; }
	}

	public AllianceData MyAllianceData
	{
		get { return m_MyAllienceData; }
		set { m_MyAllienceData = value; }
	}

	/// <summary>
	/// Yields without calling dst if an instance already exists. AddComponent runs Awake first, so
	/// Awake's defaults are in place before the server calls below overwrite them.
	/// </summary>
	public static IEnumerator Create(System.Action<TowerAttackController> dst)
	{
		if (TowerAttackController.m_inst != null)
		{
			yield break;
		}

		GameObject obj = new GameObject("TowerAttackControler");
		var controller = obj.AddComponent<TowerAttackController>();
		TowerAttackController.m_inst = controller;

		// Must finish before the alliance call, because that callback reads
		// NowFortInfo.owner_allience_no.
		yield return controller.UpdateFortInfo(controller);

		yield return CommonApi.SiegeGetAllianceInfo((data) =>
			{
				controller.MyAllianceData = data;
				controller.IsAttackGuild = false;
				var fortInfo = controller.NowFortInfo;
				if (fortInfo.owner_allience_no != data.alli_no)
				{
					controller.IsAttackGuild = true;
				}

			}, 0);
		CommonApi.SetObjRecieveRadius(OPCManager.inst.MAX_PVP_DRAW_DISTANCE);
		// Only moves to Create if nothing changed the state during the yields above, so a later
		// state is not overwritten.
		if (controller.state == default(PvController.PvState))
		{
			controller.state = PvController.PvState.Create;
		}
		dst(controller);
	}

	protected override void Awake()
	{
		base.Awake();

		m_inst = this;
		m_NowFieldNo = NetManager.inst.channelFieldNo;
		m_isAttackGuild = true;
		GameObject countUIPre = Resources.Load(CountPrefabPath) as GameObject;
		countPre = countUIPre;
	}
	void TimeUpdate()
	{
		if (state == PvController.PvState.End) { return; }
		// No countdown before the state is set or after the battle has ended.
		if (state == default(PvController.PvState)) { return; }

		TimeSpan time;
		string val100;
		int sec;
		string val1;

		m_RemainTime = m_RemainTime.Subtract(TimeSpan.FromSeconds(Time.deltaTime));

		m_GetServerTimeCnt += Time.deltaTime;

		// Starts a refresh without waiting; the remaining time jumps to the server value when the
		// listing callback assigns NowFortInfo.
		if (300f <= m_GetServerTimeCnt)
		{
			m_GetServerTimeCnt = 0f;

			UpdateFortInfo(this);


		}

		time = m_RemainTime;
		// Clamps an overrun to zero so the label never shows negative time.
		if (time.TotalSeconds <= 0)
		{

			time = TimeSpan.Zero;
		}
		// Example: 125.4 seconds left gives minutes "02" and seconds 125 % 60 = 5, shown as "05".
		val100 = ((int)(time.TotalSeconds / 60)).ToString("00");
		sec = ((int)time.TotalSeconds % 60);
		val1 = sec.ToString("00");

		countLabel.text = string.Format(StringTable.GetStringTable(Const.SIEGE_REST_TIME_COUNTDOWN_FRONT_LABEL), val100, val1);
	}


	/// <summary>
	/// Returns the listing coroutine so Create can wait on it. FortNo is written on each outer
	/// pass, and the inner break plus !found stop on the matching fort. If no fort lists the
	/// channel field, FortNo ends as the last element's number.
	/// </summary>
	public Coroutine UpdateFortInfo(TowerAttackController controller)
	{
		SiegeFortsData fortData = GlobalResources.GLOBAL_RESOURCES.siegeFortsData;
		bool found = false;
		for(int n = 0; n < fortData.elements.Length && !found; n++)
		{
			controller.FortNo = fortData.elements[n].fort_no;
			for(int i = 0; i < fortData.elements[n].fort_field_no.Length; i++)
			{
				if (fortData.elements[n].fort_field_no[i] == NetManager.inst.channelFieldNo)
				{
					found = true;
					break;
				}
			}
		}
		return CommonApi.FortInfoListingStart((data) =>
		{
			int i = 0;
			for (i = 0; i < data.Length; i++)
			{
				// Picks the first listed entry for FortNo; with no match NowFortInfo and the
				// remaining time stay unchanged.
				if (data[i].fort_no != controller.FortNo) { continue; }

				controller.NowFortInfo = data[i];
				break;
			}
		});
	}
	

	protected override void CreateStateExec()
	{
		PurPoseDisp();
		// Playing is set before the panel is created; the panel is built here only if none exists
		// yet.
		state = PvController.PvState.Playing;
		if (countObj == null)
		{
			CountUICreate();
		}
	}
	
	protected override void PlayingStateExec()
	{
		if (!createdExitButton)
		{
			UIManager.CreateExitButton(OnExitButtonClick);
		}
		// Called every frame: it builds the panel once, and afterwards each call only rewrites the
		// red label with the owner guild name.
		CountUICreate();
		TimeUpdate();
	}

	protected override void CountUICreate()
	{
		if (countPanel)
		{
			redResultCountLabel.text = m_NowFortInfo.owner_guild_name;
			return;
		}
		countPanel = UIUtil.CreateUI<PvpCountPanel>("UI/UGUI/Prefab/UGUI.DungeonController/Prefab/PvpCountPanel");
		// Registered with the main UI so the panel appears alongside the other PvP panels.
		UIManager.inst.mainUI.RegistPvpPanel(countPanel.gameObject);
	}
	protected override void CountUIDelete()
	{
		if (countObj)
		{
			Destroy(countObj);
			// Clearing countPanel makes countObj return null, which ExitButtonExec watches to
			// close its dialog.
			countPanel = null;
		}

	}
	protected override void ExitExec()
	{
		// Damage is re-enabled before the player is sent to the siege reception field at the fixed
		// return position.
		NetManager.inst.isDamageAnnul = false;
		CommonApi.MapchangeRandomPos(FieldSpecialInfo.SystemFieldSiegeReception.fieldId, PvController.PV_RETURN_CENTER_POS);
	}
	private void PurPoseDisp()
	{
		// Only attackers see an objective. Floors 1 and 3 share text 3480, and any other floor,
		// including 0 for "not found", shows nothing.
		if (m_isAttackGuild == false) { return; }

		int floor = GetNowFloor(m_NowFieldNo);
		switch(floor)
		{
			case 1:
				UGUI.InformTextWindow.ShowText(StringTable.GetStringTable(3480), true);
				break;
			case 2:
				UGUI.InformTextWindow.ShowText(StringTable.GetStringTable(3481), true);
				break;
			case 3:
				UGUI.InformTextWindow.ShowText(StringTable.GetStringTable(3480), true);
				break;
			case 4:
				UGUI.InformTextWindow.ShowText(StringTable.GetStringTable(3482), true);
				break;
			case 5:
				UGUI.InformTextWindow.ShowText(StringTable.GetStringTable(3489), true);
				break;
		}
	}

	/// <summary>
	/// Floor is the 1-based position of the field in the first fort that lists it; for example, a
	/// field at index 2 of fort_field_no gives floor 3. Returns 0 when no fort lists the field.
	/// </summary>
	private int GetNowFloor(int fieldNo)
	{
		int ret = 0;

		SiegeFortsData data = GlobalResources.GLOBAL_RESOURCES.siegeFortsData;
		for (int count = 0; count < data.element_count; count++)
		{
			for (int subCount = 0; subCount < data.elements[count].fort_field_no.Length; subCount++)
			{
				if (data.elements[count].fort_field_no[subCount] != fieldNo) { continue; }

				ret = subCount + 1;
				return ret;
			}
		}

		return ret;
	}

	public void ObjReviveStart(int objID)
	{
		StartCoroutine(ObjReviveTask(objID));
	}

	/// <summary>
	/// The main UI is hidden for the whole flow, and every exit path turns it back on before
	/// ending.
	/// </summary>
	private IEnumerator ObjReviveTask(int objID)
	{
		int reviveTime = REVIVE_COUNT_TIME;
		GuildGuardianInfoListElement mob_ele;
		int gp;
		List<SiegeObjectElement> regeneNpcList;
		int regeneCount = 0;
		int rebirthCost;
		GuardianData? guardianData = null;
		int takingNum = 0;

		UIManager.MainUIVisible = false;

		SiegeObjectElement ele = GlobalResources.GLOBAL_RESOURCES.siegeObjectData.FindByID(objID);
		regeneNpcList = GlobalResources.GLOBAL_RESOURCES.siegeObjectData.FindByPortalNo(ele.portalNo);

		yield return CommonApi.GuildGuardianGetInfoLAlli((datas) =>
		{
			if (datas == null) { return; }
			for (int count = 0; count < datas.Length; count++)
			{
				// From the own-alliance list, the last entry with a non-zero taking_state wins.
				if (datas[count].taking_state == 0) { continue; }

				guardianData = datas[count];
			}
		}, MyAllianceData.alli_no);

		yield return CommonApi.GuildGuardianGetInfoLAllAlli((dst) =>
		{
			if (dst == null) { return; }
			for (int count = 0; count < dst.Length; count++)
			{
				// The all-alliance list only fills in a guardian when none was chosen above, in
				// which case its first entry is taken; takingNum is that list's length.
				if (!guardianData.HasValue)
				{
					guardianData = dst[count];
				}
			}
			takingNum = dst.Length;
		});

		if (!guardianData.HasValue)
		{
			UIManager.MainUIVisible = true;
			yield break;
		}

		// GP の計算
		mob_ele = GlobalResources.GLOBAL_RESOURCES.guildGuardianInfoListData.find(guardianData.Value.mob_no);
		if (mob_ele == null)
		{
			UIManager.MainUIVisible = true;
			yield break;
		}
		gp = 0;

		GuildGuardianRebirthWindow rebirthWindow = null;
		yield return CommonApi.FortRepairStart((ret) => { }, ele.id);

		FacilityData[] m_FacilityDatas = null;
		long guildPoint = 0;

		// gp ends as the value of the last Revival-type facility, and that value is deducted from
		// the base cost.
		yield return CommonApi.GuildGuardianGetFacilityInfo((datas) =>
		{
			m_FacilityDatas = datas;
			FacilityData[] FacilityListData = datas;
			for (int count = 0; count < FacilityListData.Length; count++)
			{
				FacilityData data = FacilityListData[count];
				GuildGuardianFacilityElement e = GlobalResources.GLOBAL_RESOURCES.guildGuardianFacilityData.find(data.facility_no);
				if (e == null) { continue; }
				if (e.type != (int)GuildConstants.Gfaci.Revival) { continue; }

				gp = e.value;
			}
		});

		yield return CommonApi.GetGuildInfoStart((info, menbers) =>
		{
			guildPoint = info.deliveryPoint;
		}, 0, false);

		// Example: cost_gp 100, revival facility 20, takingNum 3 and a per-extra charge of 10 give
		// 80 + 10 × 2 = 100 GP.
		gp = mob_ele.cost_gp - gp;
		regeneCount = 0;
		if (takingNum > 1)
		{
			regeneCount =
			int.Parse(GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.GUILD_REVIVAL_CHARGE_ADD_GP).value[0]) * (takingNum - 1);
		}

		rebirthCost = gp + regeneCount;

		bool isYes = false;
		rebirthWindow = GuildGuardianRebirthWindow.Create(
								(flag) => { isYes = flag; },
								StringTable.GetStringTable(4309), //守護対象が死亡しました。
								string.Format(StringTable.GetStringTable(4310), rebirthCost.ToString()) + //{0}GP
								" " +
								StringTable.GetStringTable(4311), //を使って蘇生することができます。"
								StringTable.GetStringTable(4313), //残りGP
								StringTable.GetStringTable(4312) + guildPoint.ToString(), //ギルドPが使用できます。
								StringTable.GetStringTable(4315), //蘇生する
								StringTable.GetStringTable(2), //スキップ
								false);

		// Waits until the dialog reference compares as null, then reads the choice left by its
		// callback.
		while (rebirthWindow != null)
		{
			yield return null;
		}

		if (!isYes)
		{
			UIManager.MainUIVisible = true;
			yield break;
		}

		bool res = false;

		//カウントダウンのUI
		if (UIManager.inst.outGameUI == null)
		{
			m_CountUI = CountDownUI.Create(reviveTime, StringTable.GetStringTable(3485), StringTable.GetStringTable(3486), StringTable.GetStringTable(2), (flag) => {res = flag;});

			// Ends when the callback sets res or the countdown UI disappears, for example through
			// DestroyObjReviveUI.
			while (((res == false) && (m_CountUI != null)))
			{

				yield return null;
			}


			// A missing countdown UI means cancel, even if res was set.
			if (m_CountUI == null)
			{
				UIManager.MainUIVisible = true;
				yield break;
			}
		}

		UIManager.MainUIVisible = true;
		ServerApiResult rebirthResult = ServerApiResult.None;

		// Sends the rebirth for the chosen guardian's uid at this siege object's id.
		yield return CommonApi.GuildGuardianRebirth(
			(result) =>
			{
				rebirthResult = result;
			}, guardianData.Value.uid, ele.id);
	}

	/// <summary>
	/// Clearing m_CountUI also ends ObjReviveTask's wait loop, which then cancels without rebirth.
	/// </summary>
	public void DestroyObjReviveUI()
	{
		if (m_CountUI)
		{
			Destroy(m_CountUI.gameObject);
		}
		m_CountUI = null;
		UIManager.MainUIVisible = true;
	}

	public void CreateReviveObject(int objID)
	{
		SiegeObjectElement siEle;
		siEle = GlobalResources.GLOBAL_RESOURCES.siegeObjectData.FindByID(objID);
		
		// Objects belonging to other fields are ignored; defenders get a notice naming the current
		// field.
		if (siEle.fieldNo != m_NowFieldNo) { return; }
		if (!IsAttackGuild)
		{
			FieldElement element = GlobalResources.GLOBAL_RESOURCES.fieldData.find(m_NowFieldNo);
			UGUI.InformTextWindow.ShowText(string.Format( StringTable.GetStringTable(3484), element.field_jname),true);
		}

		// The NPC to spawn comes from the SIEGE_REGENE_NPC_NO constant and is given the object's
		// rotation before spawning.
		int createPoistNPCNo = int.Parse(GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.SIEGE_REGENE_NPC_NO).value[0]);
		NPCElement npcEle = GlobalResources.GLOBAL_RESOURCES.npcData.find(createPoistNPCNo);
		npcEle.directionY = siEle.rot;

		// Once spawned, the NPC is placed at the table position and tagged with the siege object
		// id, so DestroyReviveObject can find it later.
		StartCoroutine(SceneManager.npcManager.AddNPCTaskSiegeObj((player) => {
				m_ReviveObject = player;
				this.m_ReviveObject.transform.position = new Vector3(siEle.pos.x, siEle.pos.y, siEle.pos.z);
				m_ReviveObject.siegeObjectID = siEle.id;
		}, npcEle, objID));
		
	}

	
	public void DestroyReviveObject(int obj_id)
	{
		SceneManager.npcManager.DestroyNPCBySiegeObjID(obj_id);
	}


	/// <summary>
	/// True when any fort lists the field among its battle fields; false when the fort table or its
	/// elements are missing.
	/// </summary>
	public static bool CheckSiegeField(int fieldNo)
	{
		if (GlobalResources.GLOBAL_RESOURCES.siegeFortsData != null)
		{
			if (GlobalResources.GLOBAL_RESOURCES.siegeFortsData.elements != null)
			{
				for (int i = 0; i < GlobalResources.GLOBAL_RESOURCES.siegeFortsData.elements.Length; i++)
				{
					SiegeFortsElement ele = GlobalResources.GLOBAL_RESOURCES.siegeFortsData.elements[i];
					int[] list = ele.fort_field_no;
					for (int count = 0; count < list.Length; count++)
					{
						int siegeFieldNo = list[count];
						if (siegeFieldNo == fieldNo)
						{
							return true;
						}
					}
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Freezes input and UI, disables damage and sets ExitWait before the delayed exit, so nothing
	/// else plays during the message; argS[2] fills the notice text.
	/// </summary>
	public void RecieveCrystalBreak(string[] argS)
	{
		UIManager.inst.AllUIDelete();
		SceneManager.invalidGamePlay = true;
		UIManager.MainUIVisible = false;
		NetManager.inst.isDamageAnnul = true;
		PlayerController.inst.DoIdling();
		state = PvController.PvState.ExitWait;
		StartCoroutine(CrystalBreakTask(argS));
	}

	private IEnumerator CrystalBreakTask(string[] argS)
	{
		UGUI.InformTextWindow.ShowText(string.Format(StringTable.GetStringTable(3483), argS[2]), true);

		yield return new WaitForSeconds(5f);

		ExitExec();
	}

	public void FinishRecieve(string[] argS)
	{
		UIManager.inst.AllUIDelete();
		SceneManager.invalidGamePlay = true;
		UIManager.MainUIVisible = false;
		NetManager.inst.isDamageAnnul = true;
		PlayerController.inst.DoIdling();
		state = PvController.PvState.ExitWait;
		StartCoroutine(FinishRecieveTask(argS));
	}
	/// <summary>
	/// The inner break only leaves that fort's list, so if several forts list the field, the last
	/// match supplies fortName; it stays empty when none match.
	/// </summary>
	private IEnumerator FinishRecieveTask(string[] argS)
	{
		SiegeFortsData fortData = GlobalResources.GLOBAL_RESOURCES.siegeFortsData;
		string fortName = string.Empty;

		for (int n = 0; n < fortData.elements.Length; n++)
		{
			for (int i = 0; i < fortData.elements[n].fort_field_no.Length; i++)
			{
				if (fortData.elements[n].fort_field_no[i] == m_NowFieldNo)
				{
					fortName = fortData.elements[n].fort_name;
					break;
				}
			}
		}

		UGUI.InformTextWindow.ShowText(string.Format(StringTable.GetStringTable(3487), argS[2], fortName), true);

		yield return new WaitForSeconds(5);

		ExitExec();
	}

	/// <summary>
	/// Restores damage and the normal field draw radius, then clears the singleton so Create can
	/// run again.
	/// </summary>
	private void OnDestroy()
	{
		NetManager.inst.isDamageAnnul = false;
		CommonApi.SetObjRecieveRadius(FieldPlayerManager.inst.GetDrawDist());

		m_inst = null;
	}

	/// <summary>
	/// Same scan as CheckSiegeField, but over released_field_no.
	/// </summary>
	public static bool CheckAfterSiegeField(int fieldNo)
	{
		SiegeFortsData fortData = GlobalResources.GLOBAL_RESOURCES.siegeFortsData;
		if (GlobalResources.GLOBAL_RESOURCES.siegeFortsData != null)
		{
			if (GlobalResources.GLOBAL_RESOURCES.siegeFortsData.elements != null)
			{
				for (int i = 0; i < fortData.elements.Length; i++)
				{
					SiegeFortsElement ele = fortData.elements[i];
					int[] list = ele.released_field_no;
					for (int count = 0; count < list.Length; count++)
					{
						int siegeFieldNo = list[count];
						if (siegeFieldNo == fieldNo)
						{
							return true;
						}
					}
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Defaults to two seconds; the SIEGE_START_INVINCIBLE_TIME constant overrides it when present
	/// and non-empty, and int.Parse throws on non-numeric text.
	/// </summary>
	public void StartInvincible()
	{
		int time = START_INVINCIBLE_TIME;
		ConstElement ele = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.SIEGE_START_INVINCIBLE_TIME);
		if (ele != null)
		{
			if (ele.value[0] != string.Empty)
			{
				time = int.Parse(ele.value[0]);
			}
		}
		NetManager.inst.SpecifiedSecondDamageAnnul(time);
	}
	/// <summary>
	/// If the count panel disappears while the yes/no dialog is open, the dialog is destroyed at
	/// once and res is never invoked.
	/// </summary>
	protected override IEnumerator ExitButtonExec(System.Action<bool> res)
	{
		GameObject obj = GuildManager.CreateYesNoWindow(
								(flag) =>
								{
									res.Invoke(flag);
								},
								StringTable.GetStringTable(3503),
								StringTable.GetStringTable(3504),
								GameConstants.UI_ROOT_PATH);

		while (obj != null)
		{
			if (countObj == null)
			{
				DestroyImmediate(obj);
				yield break;
			}
			yield return null;
		}
	}
}
