/*
 * Shows the details of one technical battle PvP room and lets the player enter it. Create builds
 * the menu and stores the room summary and the back callback. Start fetches the room detail from
 * the server, fills the labels from dungeon, campaign and score data, then builds the player bars,
 * the page count and the focus links. FixedUpdate counts down the time until the start. The join
 * button runs JoinTask, which checks the key item, DP, the room's current state and combat power,
 * asks for confirmation, and then RoomJoin reserves the room and enters the map. Leaving reports
 * Back, OK or NODP through backAction.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Torrelix;

/// <summary>
/// テクバトルのエントリーしている部屋の詳細を表示するメニュー
/// </summary>
public class TechBattleRoomDetailMenu : UiPanelControl
{
	[SerializeField] private UIPanel rootPanel;		// 自身のルートパネル
	[SerializeField] private UILabel leftTitleLabel;		// 左エリアのタイトンルラベル
	[SerializeField] private UILabel rightTitleLabel;		// 右エリアのタイトンルラベル

	[SerializeField] private UILabel ruleNameLabel;		// ルール表記名
	[SerializeField] private UILabel ruleLabel;				// ルール
	[SerializeField] private UILabel targetScoreNameLabel;		// 目標スコア表記名
	[SerializeField] private UILabel targetScoreLabel;				// 目標スコア
	[SerializeField] private UILabel bestScoreNameLabel;			// 自身の本クラスでの最高記録表記名
	[SerializeField] private UILabel bestScoreLabel;					// 自身の本クラスでの最高記録
	[SerializeField] private UILabel dpNameLabel;						// 消費DP表記名
	[SerializeField] private UILabel dpLabel;							// 消費DP
	[SerializeField] private UILabel keyItemNameLabel;				// キーアイテム表記名
	[SerializeField] private UILabel keyItemLabel;					// キーアイテム
	[SerializeField] private UILabel waitTimeNameLabel;				// 購読開始まで表記名
	[SerializeField] private UILabel waitTimeLabel;					// 購読開始まで
	[SerializeField] private UILabel recruteConditionNameLabel;		// 参加条件表記名
	[SerializeField] private UILabel recruteConditionLabel;			// 参加条件

	[SerializeField] private ScrollBarPanel_lambda barPanel;		// プレイヤー情報を表記するスクロールバーパネル
	[SerializeField] private BarPageControl barPageControl;			// ページコントロール

	[SerializeField] private UILabel backButtonLabel;   // 戻るボタンのテキスト
	[SerializeField] private UILabel joinButtonLabel;   // エントリー/キャンセルボタンのテキスト

	private TechnicalBattleElement dungeonInfo;		// 選択されているダンジョンの情報

	private PvpRoomDetailInfo romDetailInfo;		// 選択されている部屋の詳細情報

	private PvpRoomInfo PvPRoomInfo;            // PvPRoom一覧で選択しているPvPRoomの情報

	/// <summary>
	/// Null means no countdown runs. Start sets it from the fetched room, and FixedUpdate clears it
	/// once it reaches zero.
	/// </summary>
	private float ? restTimeForStart = null;   // 購読開始までの時間（キャッシュ、処理負荷軽減のため）

	/// <summary>
	/// Null when the room's campaign_id is 0 or less. In that case DP is shown and charged at the
	/// dungeon's plain cost_dp.
	/// </summary>
	private RoutineCampaignElement campaignElement;		// 投げられたキャンペーンデータ（必ずしもnullではない）

	private List<TechBattleRoomBar> barList = new List<TechBattleRoomBar>();   // スクロールバーのインスタンス配列
	private UIFocusableComponent focusComponent = null;	// 現在のフォーカス対象

	/// <summary>
	/// Used both as the number of bars created and as the number of players per page in
	/// InitBarPageControl.
	/// </summary>
	private const int MAX_BAR = 10;		// 表示するカウントの最大値

	// 戻るをタッチした際に呼ばれるコールバック
	// TechBattleMenuが入っている
	public event System.Action<GameConstants.WindowResult> backAction;

	/// <summary>
	/// UI生成
	/// </summary>
	/// <param name="backFunc">戻った時に呼ぶファンクション</param>
	static public TechBattleRoomDetailMenu Create(System.Action<GameConstants.WindowResult> backFunc, PvpRoomInfo roomInfo)
	{
		// Start reads PvPRoomInfo and calls backAction, so both fields must be assigned here
		// before the menu's first frame update.
		TechBattleRoomDetailMenu ret = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "TechBattleRoomDetailMenu").GetComponent<TechBattleRoomDetailMenu>();
		ret.backAction = backFunc;
		ret.PvPRoomInfo = roomInfo;
		return ret;
	}

	/// <summary>
	/// 起動時
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		backButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.CommonBackButton);            //戻る
		ruleNameLabel.text = StringTable.GetStringTable(StringTable.TableData.RuleColon) + ": ";   //ルール:
		bestScoreNameLabel.text = StringTable.GetStringTable(StringTable.TableData.MyScoreColon);  //自分の記録:
		dpNameLabel.text = StringTable.GetStringTable(StringTable.TableData.teky_DP) + ": ";       //消費DP:
		keyItemNameLabel.text = StringTable.GetStringTable(StringTable.TableData.RecruteCondition_055);  //必要アイテム
		waitTimeNameLabel.text = StringTable.GetStringTable(StringTable.TableData.WaitTimeUntilStart) + ": ";  //開始までの時間:
		recruteConditionNameLabel.text = StringTable.GetStringTable(StringTable.TableData.RecruteCondition) + ":"; //参加条件:
		joinButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.EntryButton);  //エントリーボタン
		// barList is still empty at this point, so the first focus list holds only the back and
		// join buttons. UpdateLinks replaces it once the bars exist.
		List<GameObject> focusObjList = GetFocusObjList();
		focusComponent = UIFocusableComponent.CreateAndSetFocus(focusObjList.ToArray(), UIFocusableComponent.OperationMode.NORMAL, gameObject);
		// Default movement is turned off, so navigation follows only the explicit links that
		// UpdateLinks registers.
		focusComponent.disableDefaultMove = true;
		focusComponent.SetCancelButtonChange(backButtonLabel.transform.parent.gameObject);
	}

	/// <summary>
	/// Panelの生成が終わった時点で1row目を生成
	/// </summary>
	IEnumerator Start()
	{
		// The panel stays hidden until every label is filled, and is shown again on both the
		// failure path and the success path.
		rootPanel.enabled = false;
		CommonUtilBase.CreateConnectDialog();
		PvpRoomDetailInfo? roomDetInfo = null;   // 取得した先頭行のPvpRoomDetailInfoデータ

		// Technicalの部屋詳細情報取得
		yield return CommonApi.PvpGetRoomDetailStart((info) =>
		{
			roomDetInfo = info;
			if (info.HasValue)
				romDetailInfo = info.Value;
		}, PvPRoomInfo.room_uid);
		CommonUtilBase.DeleteConnectDialog();

		// 部屋情報が取得できなかった場合はメッセージを表示して戻る
		if (!roomDetInfo.HasValue)
		{
			// On failure the menu hides itself, and the OK window's callback reports Back and
			// destroys the menu.
			OkWindowExec.Create((res) =>
			{
				backAction(GameConstants.WindowResult.Back);
				Destroy(gameObject);
			}, StringTable.GetStringTable(StringTable.TableData.RoomInfoGetFailed),
				StringTable.GetStringTable(StringTable.TableData.BackToList));
			gameObject.SetActive(false);
			rootPanel.enabled = true;
			yield break;
		}

		RoutineCampaignData rCampaignData = GlobalResources.GLOBAL_RESOURCES.routineCampaignData;
		TechnicalBattleData dungeonData = GlobalResources.GLOBAL_RESOURCES.technicalBattleData;

		// 指定の部屋情報では、mission_noが0になっているバグが残っているため、先頭行にある情報を上書きする
		if (romDetailInfo.mission_no == 0)
		{
			romDetailInfo.mission_no = PvPRoomInfo.mission_no;
		}

		// 一部情報を先頭行のTechnicalRoomInfo情報から取得する
		dungeonInfo = dungeonData.find(romDetailInfo.mission_no);
		// A campaign is looked up only for a positive campaign_id. The result changes both the DP
		// label and the DP charged in JoinTask.
		campaignElement = PvPRoomInfo.campaign_id > 0 ? rCampaignData.Find(PvPRoomInfo.campaign_id) : null;

		// 余命時間設定
		restTimeForStart = romDetailInfo.waitTime_sec;

		// The dungeon type selects the rule name, the target score label and how scores are
		// formatted below.
		TechnicalBattleElement.Type dungeonType = (TechnicalBattleElement.Type)dungeonInfo.type;

		int dungeonTargetScore = TechBattleManager.GetTargetScore(dungeonInfo.id);
		int bestScore = TechBattleManager.Inst.GetMyBestScore(dungeonInfo.id);

		// 部屋の情報を表示
		leftTitleLabel.text = dungeonInfo.name;
		ruleLabel.text = TechBattleManager.GetRuleNameText(dungeonType);
		dpLabel.text = RoutineCampaignUtil.GetDPValueWithArrow(dungeonInfo.cost_dp, campaignElement);

		keyItemLabel.text = StringTable.GetStringTable(StringTable.TableData.Unnecessary);
		// The required item is shown only for dungeons where all consume it with a nonzero key_Item; every
		// other case keeps the "unnecessary" text set above.
		if (dungeonInfo.consumeType == TechnicalBattleElement.ConsumeType.ALL && dungeonInfo.key_Item != 0)
		{
			ItemElement item = GlobalResources.GLOBAL_RESOURCES.itemData.find(dungeonInfo.key_Item);
			keyItemLabel.text = item.jpName;
		}

		// 目標スコア設定
		if (dungeonType == TechnicalBattleElement.Type.FreeWay)
		{
			// FreeWay dungeons label the target as a best score. Every other type labels it as a
			// maximum barrage.
			targetScoreNameLabel.text = StringTable.GetStringTable(StringTable.TableData.SrtBestScore);
		}
		else
		{
			targetScoreNameLabel.text = StringTable.GetStringTable(StringTable.TableData.MaxBarrageColon) + ": ";
		}

		targetScoreLabel.text = TechBattleManager.GetTargetScoreText(dungeonType, dungeonTargetScore);

		// 自身の記録
		bestScoreLabel.text = TechBattleManager.GetBestScoreText(dungeonType, bestScore);

		// 参加条件
		recruteConditionLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.CombatPowerOver), roomDetInfo.Value.combatPowerMin, roomDetInfo.Value.combatPowerMax);
		// Shows the entry count against capacity. For example, 3 players in a room of 8 appears as
		// the EntryPlayer text followed by 3/8.
		rightTitleLabel.text = string.Format("{0}{1}/{2}", StringTable.GetStringTable(StringTable.TableData.EntryPlayer), romDetailInfo.playerInfoS.Length, romDetailInfo.maximum_join);

		CreateBar();
		InitBarPageControl();
		UpdateBar();

		rootPanel.enabled = true;
	}
	private void FixedUpdate()
	{
		if (restTimeForStart.HasValue)
		{
			restTimeForStart -= Time.fixedDeltaTime;
			// The value is clamped at 0 so the label never shows a negative time. After the value
			// reaches 0, the null assignment stops further updates.
			waitTimeLabel.text = Torrelix.CommonUtil.TimeMinutesToText(Mathf.Max(restTimeForStart.Value, 0), false);
			if (restTimeForStart.Value <= 0) restTimeForStart = null;
		}
	}

	/// <summary>
	/// スクロールバー生成
	/// </summary>
	void CreateBar()
	{
		// The per-bar callback does nothing, and the list callback keeps the created bars.
		// UpdateLinks below reads barList, so it depends on that list having been filled.
		barPanel.CreateAndSetBar<TechBattleRoomBar>((bar, idx) =>
		{
		}, (list) =>
		{
			barList = list;
		}, MAX_BAR, "TechBattleRoomBar");
		// The new page index is ignored. UpdateBar always fills the bars from the start of
		// playerInfoS.
		barPageControl.UpdateFunc = (int nowIdx) => { UpdateBar(); };
		//Bar,PageControllの生成が終了した時点でFocusComponentにリンクを登録
		UpdateLinks();
	}

	/// <summary>
	/// バーの更新
	/// </summary>
	void UpdateBar()
	{
		//テクバトルの部屋リストのバーに入れているデータのid
		int id = 0;
		//リストのサイズを取得してそのぶんだけ処理を回す
		for (; (id) < barList.Count; id++)
		{
			//部屋情報が入っているclassが部屋のリストデータと同じサイズのとき処理をする
			//(プレイヤーリストの数だけはいる)
			if (romDetailInfo.playerInfoS.Length > id)
			{
				//クラス情報の名前と職業
				var value = "";
				// The job's short name is looked up from the player's feature_no.
				value = GlobalResources.GLOBAL_RESOURCES.jobData.GetShortName(romDetailInfo.playerInfoS[id].feature_no);
				//クラス情報の名前
				string txtName = romDetailInfo.playerInfoS[id].name;
				//クラス情報のレベル
				int txtLv = romDetailInfo.playerInfoS[id].base_lv;

				// The format string receives the name, the level and the job short name, in that
				// order.
				barList[id].SetTextAsRoomDetailBar(string.Format(StringTable.GetStringTable(StringTable.TableData.BarText_TechRoomDetail), txtName, txtLv, value));
			}
			else
			{
				//非表示
				barList[id].gameObject.SetActive(false);
			}
		}
	}
	/// <summary>
	/// ページコントローラ（今何ページ見てるか）のMaxPageをセット
	/// </summary>
	void InitBarPageControl()
	{
		// Integer division of one less than the count, plus one, so 0 to 10 players give 1 page and
		// 11 players give 2 pages.
		barPageControl.MaxPage = ((romDetailInfo.playerInfoS.Length - 1) / MAX_BAR + 1);
		// Always opens on the first page.
		barPageControl.NowPage = 1;
	}

	// ボタンが押された
	public override void OnChildClick(GameObject component)
	{
		// Buttons are told apart by GameObject name, so the prefab names must match these strings.
		// Clicks from any other child are ignored.
		string buttonName = component.name;
		// 戻る
		if (buttonName == "BackButton")
		{
			ClickBackButton();
		}
		// 参加
		else if (buttonName == "JoinButton")
		{
			ClickJoinButton();
		}
	}

	/// <summary>
	/// 参加ボタンを押した時
	/// </summary>
	private void ClickJoinButton()
	{
		StartCoroutine(JoinTask());
	}

	/// <summary>
	/// 参加
	/// </summary>
	IEnumerator JoinTask()
	{
		// 必要アイテムを持っているかどうか
		bool isPossibleTry = false;
		// The result comes back through the callback. isPossibleTry stays false unless the
		// callback reports true.
		yield return TechBattleManager.Inst.CheckHaveKeyItem((res) => isPossibleTry = res, dungeonInfo, true);

		// 魔物達がうごめいていて挑戦できない旨のメッセージを表示
		if (isPossibleTry == false)
		{
			OkWindowExec ow = OkWindowExec.Create((res) => { }, StringTable.GetStringTable(StringTable.TableData.FromTechBattleDungeon),
				StringTable.GetStringTable(StringTable.TableData.CommonOk));
			// Waits until the OK window object is gone before ending, so the window closes before
			// this coroutine finishes.
			while (ow)
			{
				yield return null;
			}
			yield break;
		}

		// The campaign magnification is floored. For example, cost_dp 30 with a magnification of
		// 0.5 gives 15, and 0.75 gives 22.
		int dpValue = campaignElement == null ? dungeonInfo.cost_dp : Mathf.FloorToInt(dungeonInfo.cost_dp * campaignElement.dpMagnification);  // 消費DP

		int nowDP = 0;  // 現在のDP
		CommonUtilBase.CreateConnectDialog();
		// nowDP stays 0 if the callback never sets it. In that case any positive dpValue leads to
		// LowDP.
		yield return CommonApi.GetCharaStatusStart((ChrStatResponsePacket obj) => { nowDP = obj.inAdventurePoint; }); // 現在のDPを取得する
		CommonUtilBase.DeleteConnectDialog();

		// DPが足りない場合
		if (nowDP < dpValue)
		{
			LowDP();
			yield break;
		}

		int inspecWk = PlayerController.inst.playerStatus.Inspection;   // 現在のISPを取得する
		System.Nullable<PvpRoomDetailInfo> detInfo = null;
		CommonUtilBase.CreateConnectDialog();
		// The room is fetched again, so the timing and combat power checks use the server's
		// current values rather than those cached in Start.
		yield return CommonApi.PvpGetRoomDetailStart((arg1) => { detInfo = arg1; }, PvPRoomInfo.room_uid);
		CommonUtilBase.DeleteConnectDialog();

		// 部屋情報が取得できない、または開始までの時間が残っていない場合は入場失敗
		if (!detInfo.HasValue || detInfo.Value.waitTime_sec <= 0)
		{
			// RoomJoinFail deactivates this object, and a coroutine on an inactive GameObject
			// stops. It therefore runs on TechBattleManager instead.
			TechBattleManager.Inst.StartCoroutine(RoomJoinFail());
			yield break;
		}

		// ISPが条件を満たさない場合は入場失敗
		if (inspecWk < detInfo.Value.combatPowerMin || inspecWk > detInfo.Value.combatPowerMax)
		{
			TechBattleManager.Inst.StartCoroutine(RoomJoinFail());
			yield break;
		}

		// 鍵アイテムを使用して入室するか確認
		YesNoExec.Create(res => {
			if (res == true)
			{
				TechBattleManager.Inst.StartCoroutine(RoomJoin());
			}
			else
			{
				gameObject.SetActive(true);
			}
		},
		StringTable.GetStringTable(StringTable.TableData.BringKeyItem),
		StringTable.GetStringTable(StringTable.TableData.UseKeyItem));
		gameObject.SetActive(false);
	}

	/// <summary>
	/// 入室を試みる
	/// </summary>
	IEnumerator RoomJoin()
	{
		// Starts as FAIL, so if the callback never sets it the join is treated as failed. Only
		// BAD_TIMING and FAIL stop the entry; any other result proceeds.
		ServerApiResult result = ServerApiResult.GAMEAPIRESULT_FAIL;
		CommonUtilBase.CreateConnectDialog();

		yield return CommonApi.PvpReserveStart((ServerApiResult obj) =>
		{ result = obj; }, romDetailInfo.room_uid);

		CommonUtilBase.DeleteConnectDialog();

		// 入室できなかった場合は入場失敗
		if (result == ServerApiResult.GAMEAPIRESULT_BAD_TIMING || result == ServerApiResult.GAMEAPIRESULT_FAIL)
		{
			TechBattleManager.Inst.StartCoroutine(RoomJoinFail());
			yield break;
		}

		// バトル入場処理
		CommonApi.PvpEnterMap(romDetailInfo.room_uid);

		// マップ更新を無理やり発火させる
		NetManager.inst.LastEnteredFieldNo = NetManager.inst.channelFieldNo;

		// Reports OK only after the map entry has been requested, then destroys the menu.
		backAction(GameConstants.WindowResult.OK);
		Destroy(gameObject);
	}

	/// <summary>
	/// DP(Dungeon Point:クエストポイント)が足りない
	/// </summary>
	private void LowDP()
	{
		// DP不足時はフィールドに戻す
		backAction(GameConstants.WindowResult.NODP);
		// Unlike the other exits, this only hides the menu and does not destroy it.
		gameObject.SetActive(false);
	}

	/// <summary>
	/// 入場失敗処理
	/// </summary>
	IEnumerator RoomJoinFail()
	{
		// The menu is hidden while the failure window is open. It is destroyed only after that
		// window's task completes and Back has been reported.
		gameObject.SetActive(false);
		// 道場に戻る
		yield return TechBattleManager.Inst.StartCoroutine(GuildManager.CreateOkWindowTask(
			StringTable.GetStringTable(StringTable.TableData.FailedToEnterRoomReturnToPurityDojo),
			StringTable.GetStringTable(StringTable.TableData.Ok)));
		backAction(GameConstants.WindowResult.Back);
		Destroy(gameObject);
	}

	/// <summary>
	/// 戻るボタンを押した時
	/// </summary>
	void ClickBackButton()
	{
		backAction(GameConstants.WindowResult.Back);
		Destroy(transform.gameObject);
	}

	/// <summary>
	/// 戻るキーが押された時（通信中でなければ戻る）
	/// </summary>
	public override void OnBackKey()
	{
		// Ignored while a connecting dialog exists, so the menu cannot close in the middle of a
		// request.
		if (!ConnectingDialogBase.IsExist)
		{
			ClickBackButton();
		}
	}

	/// <summary>
	/// フォーカスが当たった時の移動先のフォーカスリンクを生成
	/// </summary>
	private void UpdateLinks()
	{
		// Re-registers the focus list now that the bars exist, then clears the old links before
		// adding new ones.
		focusComponent.SetParts(GetFocusObjList(), false);
		focusComponent.ResetItemLinkElem();
		GameObject back = backButtonLabel.transform.parent.gameObject;
		GameObject entry = joinButtonLabel.transform.parent.gameObject;
		// The first and last bars anchor the links, so this code expects at least one bar.
		GameObject firstBar = barList[0].gameObject;
		GameObject lastBar = barList[barList.Count - 1].gameObject;

		GameObject upBar, downBar;
		List<UIFocusableItemLinkElem> elements = new List<UIFocusableItemLinkElem>();
		// Focus from back goes to the first bar and to the join button. Focus from join goes to
		// the last bar, the first bar and back.
		elements.Add(new UIFocusableItemLinkElem(back, firstBar, null, entry, null));
		elements.Add(new UIFocusableItemLinkElem(entry, lastBar, firstBar, null, back));
		for (int idx = 0; idx < barList.Count; ++idx)
		{
			// The bars form a vertical chain. Moving up from the first bar, or down from the last
			// bar, leads to the join button, and every bar also links to back.
			upBar = idx == 0 ? entry : barList[idx - 1].gameObject;
			downBar = idx == barList.Count - 1 ? entry : barList[idx + 1].gameObject;
			elements.Add(new UIFocusableItemLinkElem(barList[idx].gameObject, upBar, downBar, null, back));
		}
		foreach (UIFocusableItemLinkElem uiFocus in elements)
		{
			focusComponent.AddItemLinkElem(uiFocus);
		}
	}

	// フォーカス対象の配列を取得する
	private List<GameObject> GetFocusObjList()
	{
		// The order is the back button, then each bar in order, then the join button.
		List<GameObject> focusObjList = new List<GameObject>();
		focusObjList.Add(backButtonLabel.transform.parent.gameObject);
		foreach (TechBattleRoomBar bar in barList)
		{
			focusObjList.Add(bar.gameObject);
		}
		focusObjList.Add(joinButtonLabel.transform.parent.gameObject);
		return focusObjList;
	}
}
