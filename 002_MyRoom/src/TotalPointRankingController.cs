/*
 * Runs a player-versus-player total-point ranking room as a single Unity component. Create builds
 * the object, Awake registers it as Inst, and Init loads the room data, fills the participant list
 * and picks the first state. The state handlers overriding the base class drive the countdown UI,
 * the start and exit buttons, and the move from one state to the next. ResponseNotify switches to
 * Playing or End when a notification arrives. End starts a coroutine that shows the result window
 * and then calls ExitExec, which requests a move back to the last entered field.
 */
using UnityEngine;
using System.Collections;


/// <summary>
/// 対人であり報酬をTotalPointPvpから取得するコントローラー
/// </summary>
public class TotalPointRankingController : DungeonControllerSuperClass
{

	//====================================================================================
	//== メンバー関数
	//====================================================================================
	const byte TotalPointRankingEntranceNo = 99;   // TotalPointRanking用に使うフィールド上の転送ゾーンを識別するNo


	//=================================================================================
	// 定値系
	//=================================================================================
	public override RoomType roomType { get { return RoomType.TotalPointRanking; } }


	// 一番上のテキストバーの表示判定(同じ感じのテキストバーしかない場合にオーバーライドしてfalseを返す
	protected override bool isMemberDisp { get { return (myRoomDetailInfo.maximum_join > 1); } }

	// 名前の色を変えるかフラグ（PvPでは変えないのでオーバーライド）
	public override bool enableNameColorChange { get { return false; } }

	// 観戦フラグ( ルームが戦闘中でも入れるときはtrueを返す)
	public override bool isWatching { get { return false; } }

	//=================================================================================
	// インスタンス系
	//=================================================================================
	public static TotalPointRankingController Inst          { get; private set; }
	/// <summary>
	/// Looked up in Init from the room's any_master_id and later passed to the result window; it
	/// may be null if the lookup finds nothing.
	/// </summary>
	TotalPointRankingEventRoomElement roomElement           { get; set; }              // 進入ルーム情報


	/// <summary>
	/// Set on the first EndStateExec call so that the result coroutine is started only once.
	/// </summary>
	private bool m_endStateStart;


	//=================================================================================
	/// <summary>
	/// 初期化
	/// </summary>
	public static void Create(PvpRoomDetailInfo _detailInfo)
	{
		// A second Create call while an instance exists is ignored, so the old room data stays in
		// place.
		if(Inst)
			return;

		var obj = new GameObject(Module.gxp<string>(3296511147u));
		var inst = obj.AddComponent<TotalPointRankingController>();
		// Awake has already run inside AddComponent, so Inst is set and the state is Stundby
		// before Init overwrites it.
		inst.Init(_detailInfo);
	}

	protected override void Awake()
	{
		base.Awake();
		Inst = this;

		state = PvController.PvState.Stundby;		// 初期値を設定し子クラスの初期化を待つ状態にしとく
	}

	// TotalPointRankingの初期化
	void Init(PvpRoomDetailInfo _detailInfo)
	{
		// Looked up before myRoomDetailInfo is assigned, so it reads the id from the argument.
		roomElement = GlobalResources.GLOBAL_RESOURCES.totalPointRankingEventRoomData.find(_detailInfo.any_master_id);

		// ダンジョン情報を保存する
		myRoomDetailInfo = _detailInfo;

		// A positive wait time shows the "opponent found" message in Create and then passes
		// through Waiting; zero or less goes straight to Playing.
		if(myRoomDetailInfo.waitTime_sec > 0)
		{
			// 状態セット
			state = PvController.PvState.Create;

			waitMsg = StringTable.GetStringTable(5963);  // 対戦相手が見つかりました
		}
		else
		{
			state = PvController.PvState.Playing;
		}

		// 待機時間セット
		SetCountTime( Time.unscaledTime, myRoomDetailInfo.waitTime_sec);

		// 参加者リストセット
		ParticipantListSet(myRoomDetailInfo);
	}

	// 参加者リスト作成関数
	void ParticipantListSet(PvpRoomDetailInfo _roomDetailInfo)
	{
		PvpRoomPalyerInfo[] playerInfoArray = _roomDetailInfo.playerInfoS;
		for(int i=0; i < playerInfoArray.Length; ++i)
		{
			PvpRoomPalyerInfo value = playerInfoArray[i];

			participantList.Add(value.character_no);                              // 参加者リストに参加している全員のPlayerNoを格納する
		}

		// 権限所持者をクリアする
		NetManager.inst.instRoomAuthorityPlayerNo = 0;

		// myPlayerNo is read here but not used further in this method.
		int myPlayerNo = PlayerController.inst.fieldPlayer.playerNo;
		// The authority value was just set to zero, so it is read back as that zero and the first
		// participant becomes the authority holder.
		authorityPlayer = NetManager.inst.instRoomAuthorityPlayerNo; //  権限所持者

		// participantList[0] requires at least one entry, or indexing throws.
		if(authorityPlayer == 0)
			authorityPlayer = participantList[0];
	}

	protected override void RoomInfoUpdate(PvpRoomDetailInfo in_info )
	{
		base.RoomInfoUpdate(in_info);

		if(state == PvController.PvState.Waiting)
		{
			SetCountTime( Time.unscaledTime, myRoomDetailInfo.waitTime_sec );
			StartButtonCreate();
		}
		else if(state == PvController.PvState.Playing)
		{
			// The start passed is offset by the wait time, e.g. a wait of 10 s read at time 100
			// gives a duration countdown starting at 110.
			SetCountTime( myRoomDetailInfo.waitTime_sec + Time.unscaledTime, myRoomDetailInfo.duration_sec );   // 自分自身を上書きするのでこっちのほうでセット
		}
	}
	/// <summary>
	/// After DISP_TIME has passed since dispTime, it adds the exit button and moves to Waiting.
	/// </summary>
	protected override void CreateStateExec()
	{
		// 一定時間たったら次の状態に移る
		if (Time.unscaledTime > dispTime + DISP_TIME)
		{

			// この時点でExit用のボタンを配置しておく
			CreateExitButton();

			state = PvController.PvState.Waiting;
			// Resets the display timestamp so that a later Create phase measures from scratch.
			dispTime = 0;
		}
	}

	protected override void WaitingStateExec()
	{
		// A dead player gets no exit button here; it is retried every frame until it has been
		// created.
		if( !createdExitButton && !PlayerController.inst.isDead )
		{
			CreateExitButton();
		}		
		
		CountUICreate();

		StartButtonCreate();

		int countTime = GetCountTime();

		// カウント時間がマイナス値だったら待機状態に移行する
		if (countTime < 0)
		{
			// Once the countdown passes below zero, the count UI is removed and the state falls
			// back to Stundby.
			CountUIDelete();
			state = PvController.PvState.Stundby;
		}
		else if( countLabel != null )
		{
			countLabel.text = GetCountTimeMinutesText(countTime);
		}
	}


	// 退場
	protected override void StundbyStateExec()
	{
		CountUIDelete();

	}

	// プレイ中
	protected override void PlayingStateExec()
	{
		// The start button is destroyed once play begins, so it cannot be pressed mid-match.
		if( startButton )
		{
			// Start(プレイ)ボタンを削除
			Destroy(startButton);
			startButton = null;
		}

		// クエストをプレイ中に落ちると退出ボタンを押さないとその後進めないのでボタンを追加しておく
		if( !createdExitButton && !PlayerController.inst.isDead )
		{
			CreateExitButton();
		}

		// UI作成
		CountUICreate();

		int countTime  = GetCountTime();

		// countLabel is not null-checked here, so the count UI created just above is relied on.
		countLabel.text = TechBattleManager.GetCountTimeMinutesText(countTime);
	}


	// 終了状態
	protected override void EndStateExec()
	{
		// EndStateExec is called repeatedly while in End, so the flag keeps the coroutine to a
		// single start.
		if(!m_endStateStart)		// 多重起動防止
		{
			StartCoroutine( EndState() );
		}
		m_endStateStart = true;
	}

	protected override void ExitWaitStateExec()
	{
		CountUICreate();

		int countTime = GetCountTime();

		// 規定秒数立ったら終了する
		if(countTime <= 0)
		{
			// When the countdown reaches zero, the exit is requested, the UI is removed and the
			// state goes to Non so this handler stops firing.
			ExitExec();

			CountUIDelete();

			state = PvController.PvState.Non;
		}

		if(countLabel)
		{
			countLabel.text = TechBattleManager.GetCountTimeMinutesText(countTime);
		}
	}

	protected override IEnumerator StartButtonExec( System.Action<bool> resultAction )
	{
		//YesNoウィンドウの生成
		var yesNoWindow = GuildManager.CreateYesNoWindow(
			resultAction,
			StringTable.GetStringTable(1101),
			StringTable.GetStringTable(5734),
			GameConstants.UI_ROOT_PATH);

		// カウントが終わったらウィンドウを閉じる
		while(yesNoWindow)
		{
			// If the count object disappears while the dialog is open, the dialog is destroyed
			// without calling resultAction.
			if(!countObj)
			{
				Destroy(yesNoWindow);
				yield break;
			}

			yield return null;
		}
	}


	protected override IEnumerator ExitButtonExec( System.Action<bool> resultAction )
	{
		//YesNoウィンドウの生成
		var yesNoWindow = GuildManager.CreateYesNoWindow(
			resultAction,
			StringTable.GetStringTable(3849), //TOPページに戻りますか？,
			StringTable.GetStringTable(5732),//戻ったらその時点で終了となります。,
			GameConstants.UI_ROOT_PATH);

		// カウントが終わったらウィンドウを閉じる
		while(yesNoWindow)
		{
			// Unlike the start dialog, this one stays open in Stundby even after the count object
			// is gone.
			if(!countObj && state != PvController.PvState.Stundby)
			{
				Destroy(yesNoWindow);
				yield break;
			}

			yield return null;
		}
	}


	// 退場
	protected override void ExitExec()
	{
		// 最後に進入したフィールドの初期位置を取得する
		FieldEntranceElement target = GlobalResources.GLOBAL_RESOURCES.fieldEntranceData.find( NetManager.inst.LastEnteredFieldNo, TotalPointRankingEntranceNo);

		// 転送ゾーンが見つからなければフィールドNoのみで移動する
		if(target != null)
		{
			// The field number, position and angle come from the entrance entry matched with
			// TotalPointRankingEntranceNo.
			GameCommandApi.RequestCommand(Module.gxl<string>(1583885823u), new object[]
			{
				target.field_no,
				target.position_x,
				target.position_y,
				target.position_z,
				target.angle
			});
		}
		else
		{
			// Fallback: only the last field number is sent, so the arrival point is not given
			// here.
			GameCommandApi.RequestCommand(Module.gxl<string>(1583885823u), new object[]
			{
				NetManager.inst.LastEnteredFieldNo
			});
		}
	}





	public override void ResponseNotify(PvpNotifyType _type)
	{
		// クエストの開始状態（１秒カウントし終わったらプレイ中になる）
		if (PvpNotifyType.PvpNotifyType_Start == _type)
		{
			// Attack collisions for the local player, every entry in OPCManager and the GameSystem
			// are disposed so that no hits are detected when play begins.
			state = PvController.PvState.Playing;

			///<summary> 誤検出防止のためにPvpの攻撃判定を消す </summary>
			{
				///<summary> 選手の攻撃判定dispose </summary>
				PlayerController.inst.attackCollisionManager.Dispose();
				///<summary> Pvp参加選手の攻撃判定dispose </summary>
				{
					foreach (FieldPlayerController opc in OPCManager.inst)
					{
						opc.attackCollisionManager.Dispose();
					}
				}
				///<summary> 選手召喚BOSSの攻撃判定dispose </summary>
				GameSystem.inst.attackCollisionManager.Dispose();
			}

			// 決着バトル開始画像表示
			BattleStartUICreate();

			// カウントUI生成
			CountUICreate();

			// カウントタイムセット
			SetCountTime(Time.unscaledTime, myRoomDetailInfo.duration_sec);
		}

		// クエストの終了状態
		else if (_type == PvpNotifyType.PvpNotifyType_Finish || _type == PvpNotifyType.PvpNotifyType_Stop)
		{
			// 終了状態を作る
			state = PvController.PvState.End;

			// 退出開始
			ExitStart();
		}
	}


	//============================================================================================
	//		ボタン
	//============================================================================================
	// Exitボタン
	void CreateExitButton()
	{
		UIManager.CreateExitButton( OnExitButtonClick , StringTable.GetStringTable(3851) );
	}

	// 終了画面
	IEnumerator EndState()
	{
		GameObject resultWindowObj = null;
		TotalPointRankingResultControl resultWindow = null;
		TotalPointRankingResultControl.ResultType result = TotalPointRankingResultControl.ResultType.None;

		// The main UI is hidden while the result window is shown; this coroutine does not restore
		// it.
		UIManager.MainUIVisible = false;

		// QuestResultを表示
		resultWindowObj = new GameObject(Module.gxl<string>(2760531129u));
		resultWindow = resultWindowObj.AddComponent<TotalPointRankingResultControl>();
		// The callback stores the player's choice, which ends the wait below.
		resultWindow.Init((res) => result = res, roomElement);
		// Waits until the result is anything other than None, then leaves the room.
		yield return new WaitWhile(() => result == TotalPointRankingResultControl.ResultType.None);

		ExitExec();

		yield break;
	}
}
