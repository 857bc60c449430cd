/*
 * Runs a defense-quest counter UI as a chain of coroutines on one GameObject. Create attaches the
 * mode to an NPC, Awake adds the five screen controls, and Start fetches server data in parallel
 * before opening the top screen. Each screen task passes a callback to its control's Init, waits
 * until the local result leaves None, then starts the next task, and every path back calls
 * TopWindowTask again. itemList, charaStatusPacket and defenseStatusPacket act as a shared cache
 * that Start, the stamina screen and the create and join tasks refresh. Static helpers build
 * condition checks and display text from RoomSetting and the global tables.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Text;

//=============================================================================
// クエスト窓口モード
//=============================================================================
public class DefenseAcceptanceMode : MonoBehaviour
{
	/// <summary>
	/// Wait time passed to room creation, read in Start from the global constant table, or 1800
	/// when the constant is absent.
	/// </summary>
	private int startWaitTime { get; set; }
	/// <summary>
	/// Bag and garage items merged into one list for key checks; after the stamina screen it is
	/// refilled in place, so the same List instance stays in use.
	/// </summary>
	private List<InventoryListResponsePacket.Bag> itemList { get; set; }
	private ChrStatResponsePacket charaStatusPacket { get; set; }
	/// <summary>
	/// Latest defense status; create and join replace it before each stamina check, and the stamina
	/// screen replaces it after closing.
	/// </summary>
	private DefenseStatusGetResponse defenseStatusPacket { get; set; }
	private NPCElement npcElement { get; set; }
	private DefenseTopControl topControl { get; set; }
	private DefenseCreateControl createControl { get; set; }
	private DefenseJoinControl joinControl { get; set; }
	private DefenseRankingControl rankingControl { get; set; }
	private DefenseStaminaControl staminaControl { get; set; }

	/// <summary>
	/// Awake runs inside AddComponent, before npcElement is assigned, while Start runs later, so
	/// npcElement is set by the time Start and the screen tasks read it.
	/// </summary>
	public static DefenseAcceptanceMode Create(NPCElement npcElement)
	{
		DefenseAcceptanceMode _instance = null;
		GameObject obj = new GameObject("DefenseAcceptanceMode");
		_instance = obj.AddComponent<DefenseAcceptanceMode>();
		_instance.npcElement = npcElement;
		return _instance;
	}

	private bool isFinish = false;

	/// <summary>The mode has ended (its object destroyed, whichever screen closed it).</summary>
	public bool IsFinish()
	{
		return isFinish;
	}

	/// <summary>
	/// Every exit, whether Cancel on the top screen or a failed init, destroys the object, so
	/// IsFinish turns true whichever path ended the mode.
	/// </summary>
	private void OnDestroy()
	{
		isFinish = true;
	}

	private void Awake()
	{
		CommonApiBase.AddDeleteUIObject(gameObject);
		topControl = gameObject.AddComponent<DefenseTopControl>();
		createControl = gameObject.AddComponent<DefenseCreateControl>();
		joinControl = gameObject.AddComponent<DefenseJoinControl>();
		rankingControl = gameObject.AddComponent<DefenseRankingControl>();
		staminaControl = gameObject.AddComponent<DefenseStaminaControl>();
	}

	private IEnumerator Start()
	{
		//================================
		// はじめに必要な情報を収集
		//================================
		CommonUtilBase.CreateConnectDialog();
		// Starts as FAIL, so a callback that never fires counts as failure.
		ServerApiResult dataInitResult = ServerApiResult.GAMEAPIRESULT_FAIL;
		yield return CommonApi.DefenseDataInitStart((DefenseDataInitResponse res) =>
		{
			dataInitResult = res.result;
		});

		long reserveRoomNo = 0;
		PvpRoomInfo[] roomList = null;
		InventoryListResponsePacket.Bag[] bagItems = null;
		InventoryListResponsePacket.Bag[] garageItems = null;
		ChrStatResponsePacket charaStatus = null;
		DefenseStatusGetResponse defenseStatus = null;

		ConstElement constStartWait = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.DEFENSE_START_WAIT_TIME);
		// int.Parse reads only the first value; a non-numeric entry throws FormatException.
		startWaitTime = (constStartWait != null) ? int.Parse(constStartWait.value[0]) : 1800;

		// All five requests start before any is awaited, so they run concurrently; yielding each
		// Coroutine in turn resumes only after all have finished, whatever order they finish in.
		List<Coroutine> list = new List<Coroutine>();
		list.Add(CommonApi.DefenseListRoomStart((long reserve, PvpRoomInfo[] rooms) =>
		{
			reserveRoomNo = reserve;
			roomList = rooms;
		}, 0));
		list.Add(CommonApi.GetInventoryItemListStart((InventoryListResponsePacket items) =>
		{
			bagItems = items.inBag;
		}));
		list.Add(CommonApi.ListupGarageStart((InventoryListResponsePacket.Bag[] items, int capacity) =>
		{
			garageItems = items;
		}));
		list.Add(CommonApi.GetCharaStatusStart((ChrStatResponsePacket status) =>
		{
			charaStatus = status;
		}));
		list.Add(CommonApi.DefenseStatusGetStart((DefenseStatusGetResponse defStatus) =>
		{
			defenseStatus = defStatus;
		}));
		for (int count = 0; count < list.Count; count++)
		{
			var nextObj = list[count];
			yield return nextObj;
		}

		// Bag items go before garage items, so FindIndex in CheckRoomJoinable matches a key in the
		// bag first.
		itemList = new List<InventoryListResponsePacket.Bag>(bagItems.Length + garageItems.Length);
		itemList.AddRange(bagItems);
		itemList.AddRange(garageItems);
		charaStatusPacket = charaStatus;
		defenseStatusPacket = defenseStatus;
		CommonUtilBase.DeleteConnectDialog();

		// The fetched data is stored even when init failed; the error window then blocks until
		// closed, and the mode destroys itself.
		if (dataInitResult != ServerApiResult.GAMEAPIRESULT_OK)
		{
			OkWindowExec okWin = OkWindowExec.Create(null, StringTable.GetStringTable((StringTable.TableData)5653), StringTable.SystemUI1);
			// okWin uses UnityEngine.Object's bool conversion, which turns false once the window
			// is destroyed.
			yield return new WaitWhile(() => { return okWin; });
			Destroy(gameObject);
			yield break;
		}

		// Only this first entry hands the fetched room list to the top screen; every later return
		// passes null.
		StartCoroutine(TopWindowTask(roomList));
	}

	//================================
	// 窓口１画面用タスク
	//================================
	private IEnumerator TopWindowTask(PvpRoomInfo[] roomList)
	{
		//================================
		// 画面初期化
		//================================
		DefenseTopControl.ResultType resultType = DefenseTopControl.ResultType.None;
		// Nullable because only a JoinRoom result needs a room; the cast in that case relies on
		// the control supplying one.
		PvpRoomInfo? roomInfo = null;
		topControl.Init((DefenseTopControl.ResultType t, PvpRoomInfo? pvpInfo) =>
		{
			resultType = t;
			roomInfo = pvpInfo;
		},
				npcElement, defenseStatusPacket, roomList);

		//================================
		// 画面終了まで待つ
		//================================
		yield return new WaitWhile(() => { return resultType == DefenseTopControl.ResultType.None; });

		// Any result not listed here starts no further task.
		switch (resultType)
		{
			case DefenseTopControl.ResultType.CreateRoom:
				StartCoroutine(CreateWindowTask());
				break;
			case DefenseTopControl.ResultType.JoinRoom:
				StartCoroutine(JoinWindowTask((PvpRoomInfo)roomInfo));
				break;
			case DefenseTopControl.ResultType.Ranking:
				StartCoroutine(RankingWindowTask());
				break;
			case DefenseTopControl.ResultType.Stamina:
				// The stamina result is ignored here; the top screen reopens either way, and the
				// callback runs only after the cache is refreshed.
				StartCoroutine(StaminaWindowTask((DefenseStaminaControl.ResultType res) =>
				{
					StartCoroutine(TopWindowTask(null));      //==== 前の画面に戻る
				}));
				break;
			case DefenseTopControl.ResultType.Cancel:
				Destroy(gameObject);
				break;
		}
	}

	//================================
	// 部屋作成画面（ルーム作成）
	//================================
	private IEnumerator CreateWindowTask()
	{
		// SetInfo loads cached data once; the wait task is separate so the retry paths can call
		// Continue and wait again without reloading.
		createControl.SetInfo(npcElement, itemList, charaStatusPacket);
		yield return CreateWindowWaitTask();
	}

	//================================
	// 部屋作成 スタミナ足りないときの待ち
	//================================
	private IEnumerator CreateWindowWaitTask()
	{
		DefenseCreateControl.ResultType resultType = DefenseCreateControl.ResultType.None;
		RoomSetting roomSetting = null;
		createControl.Init((DefenseCreateControl.ResultType result, RoomSetting setting) =>
		{
			resultType = result;
			roomSetting = setting;
		});
		yield return new WaitWhile(() => { return resultType == DefenseCreateControl.ResultType.None; });

		// CreateRoom keeps the window alive so it can be continued if creation fails; only Cancel
		// destroys it.
		if (resultType == DefenseCreateControl.ResultType.CreateRoom)
		{
			StartCoroutine(CreateRoomTask(roomSetting));
		}
		else if (resultType == DefenseCreateControl.ResultType.Cancel)
		{
			createControl.DestroyWindow();
			StartCoroutine(TopWindowTask(null));
		}
	}

	//================================
	// 部屋参加画面（ルーム参加）
	//================================
	private IEnumerator JoinWindowTask(PvpRoomInfo roomInfo)
	{
		// Room detail is fetched fresh before the join screen; a null detail shows an error and
		// returns to the top screen.
		CommonUtilBase.CreateConnectDialog();
		PvpRoomDetailInfo? detailInfo = null;
		yield return CommonApi.PvpGetRoomDetailStart((PvpRoomDetailInfo? info) =>
		{
			detailInfo = info;
		}, roomInfo.room_uid);
		CommonUtilBase.DeleteConnectDialog();

		if (!detailInfo.HasValue)
		{
			OkWindowExec okWin = OkWindowExec.Create(null, StringTable.GetStringTable((StringTable.TableData)5686), StringTable.GetStringTable((StringTable.TableData)5692));
			// Polls each frame until the window object is destroyed, the same wait as WaitWhile
			// elsewhere.
			while (okWin)
			{
				yield return null;
			}
			StartCoroutine(TopWindowTask(null));
			yield break;
		}

		//================================
		// 画面初期化
		//================================
		joinControl.SetInfo(roomInfo, detailInfo.Value, itemList, charaStatusPacket);
		yield return JoinWindowWaitTask();
	}

	//================================
	// 部屋参加 スタミナ足りないときの待ち
	//================================
	private IEnumerator JoinWindowWaitTask()
	{
		DefenseJoinControl.ResultType resultType = DefenseJoinControl.ResultType.None;
		PvpRoomDetailInfo? detailInfo = null;
		joinControl.Init((DefenseJoinControl.ResultType result, PvpRoomDetailInfo? info) =>
		{
			resultType = result;
			detailInfo = info;
		});

		yield return new WaitWhile(() => { return resultType == DefenseJoinControl.ResultType.None; });

		if (resultType == DefenseJoinControl.ResultType.JoinRoom)
		{
			// Only the uid passes on; JoinRoomTask fetches status and detail again itself.
			StartCoroutine(JoinRoomTask(((PvpRoomDetailInfo)detailInfo).room_uid));
		}
		else if (resultType == DefenseJoinControl.ResultType.Cancel)
		{
			joinControl.DestroyWindow();
			StartCoroutine(TopWindowTask(null));
		}
	}

	//================================
	// 部屋参加タスク
	//================================
	private IEnumerator JoinRoomTask(long room_uid)
	{
		CommonUtilBase.CreateConnectDialog();
		ServerApiResult result = ServerApiResult.GAMEAPIRESULT_FAIL;
		DefenseStatusGetResponse defenseStatus = null;
		yield return CommonApi.DefenseStatusGetStart((DefenseStatusGetResponse defStatus) =>
		{
			defenseStatus = defStatus;
		});
		// Replaced before the check so a following stamina screen receives the current value.
		defenseStatusPacket = defenseStatus;

		if (defenseStatus.stamina > 0)
		{
			PvpRoomDetailInfo? detailInfo = null;
			yield return CommonApi.PvpGetRoomDetailStart((PvpRoomDetailInfo? info) =>
			{
				detailInfo = info;
			}, room_uid);

			if (detailInfo.HasValue)
			{
				int waitTime_sec = 10;              // 10秒は猶予を見る
				// Reserve only for an unfinished room whose duration plus wait exceeds the margin;
				// for example duration 0 and wait 8 gives 8, not over 10, so no reserve is made,
				// result stays FAIL and the error window shows.
				if (!((PvpRoomDetailInfo)detailInfo).finished && waitTime_sec < ((PvpRoomDetailInfo)detailInfo).duration_sec + ((PvpRoomDetailInfo)detailInfo).waitTime_sec)
				{
					yield return CommonApi.PvpReserveStart((ServerApiResult res) =>
					{
						result = res;
					}, room_uid);
				}
			}
		}
		CommonUtilBase.DeleteConnectDialog();

		// Order matters: stamina shortage first, then a successful reserve enters the map, and
		// everything else, including a missing detail, a finished room, too little time or a
		// failed reserve, shows the error.
		if (defenseStatusPacket.stamina <= 0)
		{
			StartCoroutine(StaminaWindowTask((DefenseStaminaControl.ResultType res) =>
			{
				if (res == DefenseStaminaControl.ResultType.Charged)
				{
					// Charged retries the whole join with fresh fetches; otherwise the join window
					// resumes and its wait task is attached again.
					StartCoroutine(JoinRoomTask(room_uid));
				}
				else
				{
					joinControl.Continue();
					StartCoroutine(JoinWindowWaitTask());
				}
			}));
		}
		else if (result == ServerApiResult.GAMEAPIRESULT_OK)
		{
			// Entering the map starts no further screen task, and the mode object is not destroyed
			// here.
			CommonApi.PvpEnterMap(room_uid);
		}
		else
		{
			OkWindowExec okWin = OkWindowExec.Create(null, StringTable.GetStringTable((StringTable.TableData)5686), StringTable.GetStringTable((StringTable.TableData)5692));
			while (okWin)
			{
				yield return null;
			}
			joinControl.Continue();
			StartCoroutine(JoinWindowWaitTask());
		}
	}

	//================================
	// ランキング画面
	//================================
	private IEnumerator RankingWindowTask()
	{
		DefenseRankingControl.ResultType resultType = DefenseRankingControl.ResultType.None;
		rankingControl.Init((DefenseRankingControl.ResultType result) =>
		{
			resultType = result;
		}, npcElement);
		// Only Close leads back to the top screen; any other result ends the chain.
		yield return new WaitWhile(() => { return resultType == DefenseRankingControl.ResultType.None; });

		if (resultType == DefenseRankingControl.ResultType.Close)
		{
			StartCoroutine(TopWindowTask(null));
		}
	}

	//================================
	// スタミナ画面
	//================================
	private IEnumerator StaminaWindowTask(Action<DefenseStaminaControl.ResultType> resultAction)
	{
		// Whatever the result, bag, garage and status are fetched again in parallel once the
		// screen closes, so later key and stamina checks use fresh data.
		DefenseStaminaControl.ResultType resultType = DefenseStaminaControl.ResultType.None;
		staminaControl.Init((DefenseStaminaControl.ResultType result) =>
		{
			resultType = result;
		}, itemList, defenseStatusPacket);
		yield return new WaitWhile(() => { return resultType == DefenseStaminaControl.ResultType.None; });

		CommonUtilBase.CreateConnectDialog();
		List<Coroutine> list = new List<Coroutine>();
		InventoryListResponsePacket.Bag[] bagItems = null;
		InventoryListResponsePacket.Bag[] garageItems = null;
		DefenseStatusGetResponse defenseStatus = null;
		list.Add(CommonApi.GetInventoryItemListStart((InventoryListResponsePacket items) =>
		{
			bagItems = items.inBag;
		}));
		list.Add(CommonApi.ListupGarageStart((InventoryListResponsePacket.Bag[] items, int capacity) =>
		{
			garageItems = items;
		}));
		list.Add(CommonApi.DefenseStatusGetStart((DefenseStatusGetResponse defStatus) =>
		{
			defenseStatus = defStatus;
		}));
		for (int count = 0; count < list.Count; count++)
		{
			var nextObj = list[count];
			yield return nextObj;
		}

		itemList.Clear();
		itemList.AddRange(bagItems);
		itemList.AddRange(garageItems);
		defenseStatusPacket = defenseStatus;
		CommonUtilBase.DeleteConnectDialog();

		// Invoked only after the refresh, so the task the callback starts sees the updated cache.
		if (resultAction != null) resultAction(resultType);
	}

	//================================
	// 部屋作成タスク
	//================================
	private IEnumerator CreateRoomTask(RoomSetting setting)
	{
		OkWindowExec okWinError;
		OkWindowExec okWinConfirm;

		// None remains the value for a generic failure and falls into the final error branch.
		MapApiResult mapResult = MapApiResult.None;
		long room_uid = 0;
		CommonUtilBase.CreateConnectDialog();

		DefenseStatusGetResponse defenseStatus = null;
		yield return CommonApi.DefenseStatusGetStart((DefenseStatusGetResponse defStatus) =>
		{
			defenseStatus = defStatus;
		});
		defenseStatusPacket = defenseStatus;

		// Stamina is checked locally first; a shortage skips the server call.
		if (defenseStatus.stamina <= 0)
		{
			mapResult = MapApiResult.StaminaShortage;
		}
		else
		{
			// Member count is recruitMemberNum + 1, so 3 recruits requests 4; the password is sent
			// only when hasPassword is set, otherwise empty.
			yield return CommonApi.DefenseMakeRoomStart((ServerApiResult server, MapApiResult map) =>
			{
				mapResult = map;
			},
					0,
					setting.recruitMemberNum + 1,
					setting.element.limit_time_sec,
					startWaitTime,
					string.Empty,
					setting.hasPassword ? setting.password : string.Empty,
					setting.element.id,
					setting.levelMin,
					setting.levelMax,
					setting.reincarnationMin,
					setting.reincarnationMax,
					setting.combatPowerMin,
					setting.combatPowerMax
			);
			if (mapResult == MapApiResult.Success)
			{
				// After success, the first argument of the room list callback is taken as the uid
				// of the room to enter.
				yield return CommonApi.DefenseListRoomStart((long arg1, PvpRoomInfo[] arg2) =>
				{
					room_uid = arg1;
				}, 0);
				// No room found is a failure, not a room to enter.
				if (room_uid == 0)
					mapResult = MapApiResult.None;
			}
		}
		CommonUtilBase.DeleteConnectDialog();

		if (mapResult == MapApiResult.Success)
		{
			okWinConfirm = OkWindowExec.Create(null, StringTable.GetStringTable((StringTable.TableData)5683), StringTable.GetStringTable((StringTable.TableData)5690));
			while (okWinConfirm)
			{
				yield return null;
			}
			// The map is entered only after the confirmation window closes.
			CommonApi.PvpEnterMap(room_uid);
		}
		else if (mapResult == MapApiResult.StaminaShortage)
		{
			StartCoroutine(StaminaWindowTask((DefenseStaminaControl.ResultType res) =>
			{
				if (res == DefenseStaminaControl.ResultType.Charged)
				{
					// Charged retries creation with the same setting, checking stamina again.
					StartCoroutine(CreateRoomTask(setting));
				}
				else
				{
					createControl.Continue();
					StartCoroutine(CreateWindowWaitTask());
				}
			}));
		}
		else
		{
			// Covers server failure codes and a zero uid.
			okWinError = OkWindowExec.Create(null, StringTable.GetStringTable((StringTable.TableData)5684), StringTable.GetStringTable((StringTable.TableData)5691));
			while (okWinError)
			{
				yield return null;
			}
			createControl.Continue();
			StartCoroutine(CreateWindowWaitTask());
		}
	}

	/// <summary>
	/// 入室条件が合致しているかチェック
	/// </summary>
	public static bool CheckRoomJoinable(Action<string> notEnoughTextDest, RoomSetting setting, List<InventoryListResponsePacket.Bag> itemList, ChrStatResponsePacket charaStatus, bool isJoin)
	{
		// Gathers every failed condition into one message; notEnoughTextDest is always called,
		// with an empty string when all pass. Bounds are inclusive: with range 500 to 800, power
		// 500 passes and 499 fails.
		bool retIsJoinable = true;
		StringBuilder sb = new StringBuilder();
		int combatPower = charaStatus.Inspection;

		// isJoin checks the room's own power range; creating checks the element's range.
		if (isJoin)
		{
			//================================
			// 部屋の戦闘力条件
			//================================
			if (combatPower < setting.combatPowerMin || setting.combatPowerMax < combatPower)
			{
				retIsJoinable = false;
				sb.Append(StringTable.GetStringTable((StringTable.TableData)5739));
				sb.AppendLine();
				sb.AppendLine();
				sb.AppendFormat(StringTable.GetStringTable((StringTable.TableData)5696), setting.combatPowerMin, setting.combatPowerMax);
				sb.AppendLine();
			}
		}
		else
		{
			//================================
			// 属性の戦闘力条件
			//================================
			if (combatPower < setting.element.LimitPowerMin || setting.element.LimitPowerMax < combatPower)
			{
				retIsJoinable = false;
				sb.Append(StringTable.GetStringTable((StringTable.TableData)5738));
				sb.AppendLine();
				sb.AppendLine();
				sb.AppendFormat(StringTable.GetStringTable((StringTable.TableData)5696), setting.element.LimitPowerMin, setting.element.LimitPowerMax);
				sb.AppendLine();
			}
		}

		//================================
		// 鍵不足
		//================================
		if (setting.element.key_item != 0 && (setting.element.consume_type != DefenseElement.ConsumeType.CREATOR || !isJoin))
		{
			// A key is needed when key_item is nonzero and the player is creating or the consume
			// type is not CREATOR, so joiners of CREATOR rooms skip the check; locked items never
			// count.
			int keyIndex = itemList.FindIndex((InventoryListResponsePacket.Bag item) =>
			{
				return (item.itemNo == setting.element.key_item && !item.locked);
			});
			if (keyIndex < 0)
			{
				retIsJoinable = false;
				ItemElement keyElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(setting.element.key_item);
				sb.Append(StringTable.GetStringTable((StringTable.TableData)5673));
				sb.AppendLine();
				sb.AppendLine(keyElement.jpName);
			}
		}

		notEnoughTextDest(sb.ToString());
		return retIsJoinable;
	}

	/// <summary>
	/// 部屋設定の文言を生成する
	/// </summary>
	public static string CreateRoomSettingStr(RoomSetting setting)
	{
		// Three sections: password, power range, recruit count; the no-password branch adds one
		// extra blank line.
		StringBuilder sb = new StringBuilder();
		if (setting.hasPassword)
		{
			sb.Append(StringTable.GetStringTable((StringTable.TableData)5677));
			sb.AppendLine();
			sb.AppendLine(StringTable.GetStringTable((StringTable.TableData)5717));
		}
		else
		{
			sb.Append(StringTable.GetStringTable((StringTable.TableData)5677));
			sb.AppendLine();
			sb.AppendLine();
			sb.AppendLine(StringTable.GetStringTable((StringTable.TableData)5718));
		}

		sb.Append(StringTable.GetStringTable((StringTable.TableData)5739));
		sb.AppendLine();
		sb.AppendFormat(StringTable.GetStringTable((StringTable.TableData)5696), setting.combatPowerMin, setting.combatPowerMax);
		sb.AppendLine();

		sb.Append(StringTable.GetStringTable((StringTable.TableData)5672));
		sb.AppendLine();
		sb.AppendLine();
		sb.AppendFormat(StringTable.GetStringTable((StringTable.TableData)5697), setting.recruitMemberNum);
		sb.AppendLine();

		return sb.ToString();
	}

	/// <summary>
	/// ミッション文言を生成する
	/// </summary>
	public static bool CreateMissionString(Action<string, string> stringDest, int defenseId)
	{
		// Returns false only when no mission array exists; otherwise true, even if both strings
		// come out empty.
		DefenseMissionElement[] array = GlobalResources.GLOBAL_RESOURCES.defenseMissionData.findArrayFromDefenseID(defenseId);
		if (array == null)
		{
			return false;
		}

		StringBuilder sbDetails = new StringBuilder();
		StringBuilder sbTitles = new StringBuilder();
		for (int count = 0; count < array.Length; count++)
		{
			DefenseMissionElement element = array[count];
			// Only missions flagged isAlwaysDispType appear; must-missions fill the first string,
			// the rest the second.
			if (element.isAlwaysDispType)
			{
				if (element.isMustMissionType)
				{
					sbDetails.Append(StringTable.GetStringTable((StringTable.TableData)5704));
					sbDetails.AppendLine(element.name);
				}
				else
				{
					sbTitles.Append(StringTable.GetStringTable((StringTable.TableData)5685));
					sbTitles.AppendLine(element.name);
				}
			}
		}
		stringDest(sbDetails.ToString(), sbTitles.ToString());
		return true;
	}

	/// <summary>
	///　属性配列取得
	/// </summary>
	public static DefenseElement[] FindDispDefenseData(DefenseElement.Category category, Week week, NPCElement npcElement)
	{
		// Category is cast to byte as the lookup key.
		DefenseElement[] arrayDefenseElement = GlobalResources.GLOBAL_RESOURCES.defenseData.findArray((byte)category);
		if (arrayDefenseElement == null)
		{
			return null;
		}

		DateTime serverTime = SceneManager.serverTimeManager.SeverTime;
		// Last shifts the reference time back seven days, so the elements active a week ago are
		// returned.
		if (week == Week.Last)
		{
			serverTime = serverTime.AddDays(-7);    // 週
		}

		// An element must pass the locale, start date, end date and NPC shop checks; the date
		// bounds are inclusive, so an element on its exact start or end date is kept.
		return Array.FindAll(arrayDefenseElement, (DefenseElement element) =>
		{
			if (element.isPermitLocale == false)
			{
				return false;
			}

			//================================
			// 現在日付が属性開始日前
			//================================
			if (serverTime < element.start_date)
			{
				return false;
			}

			//================================
			// 現在日付が属性終了日後
			//================================
			if (serverTime > element.end_date)
			{
				return false;
			}

			//================================
			// NPCが設定と合致しているか
			//================================
			if (npcElement.ContainShopNo(element.shop_no) == false)
			{
				return false;
			}

			return true;
		});
	}

	/// <summary>
	/// 部屋設定クラス
	/// </summary>
	public class RoomSetting
	{
		/// <summary>
		/// Supplies the time limit, id, key item, consume type and power limits used by creation
		/// and the checks.
		/// </summary>
		public DefenseElement element { get; set; }
		public bool hasPassword { get; set; }
		public string password { get; set; }
		public int reincarnationMin { get; set; }
		public int reincarnationMax { get; set; }
		public int levelMin { get; set; }
		public int levelMax { get; set; }
		public int recruitMemberNum { get; set; }
		public int combatPowerMin { get; set; }
		public int combatPowerMax { get; set; }
	}

	/// <summary>
	/// Picks the reference date in FindDispDefenseData: current server time, or one week earlier.
	/// </summary>
	public enum Week
	{
		This,
		Last,
	}
}
