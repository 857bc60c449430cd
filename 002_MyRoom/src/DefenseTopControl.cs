/*
 * Runs the defense top screen. Init stores the result callback and NPC element, builds the window,
 * shows stamina, and either shows the filtered room list it was given or starts fetching one from
 * the server. Window buttons either refresh the room list or destroy the window and report a
 * ResultType through the stored callback; JoinRoom also passes the chosen room. The isExecuting
 * flag is shared by the room-fetch coroutine and the help display, and it blocks a second fetch
 * and the other button handlers while either runs. The help book element is resolved in Awake, so
 * it is already set when Init decides whether to show the help button.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// 防衛TOPのControl
/// </summary>
public class DefenseTopControl : MonoBehaviour
{
	#region 列挙

	/// <summary>
	/// These values are passed to the result callback; no handler here sends None.
	/// </summary>
	public enum ResultType
	{
		None,
		CreateRoom,
		JoinRoom,
		Ranking,
		Stamina,
		Cancel,
	}

	#endregion
	#region プロパティ

	/** ウィンドウBehaviour */
	protected virtual DefenseTopWindow window { get; set; }

	/** 結果通知用アクション */
	private Action<ResultType, PvpRoomInfo?> resultAction { get; set; }
	/** 防衛トップ用NPCエレメント */
	private NPCElement npcElement { get; set; }
	/** 処理中フラグ */
	private bool isExecuting { get; set; }
	/** 全部屋リスト */
	private PvpRoomInfo[] allRoomList { get; set; }

	/** ヘルプブックエレメント */
	private HelpBookElement helpBookElement { get; set; }

	#endregion

	#region UnityイベントMethod

	/// <summary>
	/// UnityイベントMethodAwake
	/// </summary>
	private void Awake()
	{
		//ヘルプブックのエレメントを設定
		SetHelpBookElement();
	}

	/// <summary>
	/// UnityイベントMethodOnDestroy
	/// </summary>
	private void OnDestroy()
	{
		DestroyWindow();
	}

	#endregion
	#region publicMethod

	/// <summary>
	/// 画面のMainシステムを初期化する
	/// </summary>
	public void Init(Action<ResultType, PvpRoomInfo?> resultAction, NPCElement npcElement, DefenseStatusGetResponse defenseStatus, PvpRoomInfo[] roomList = null)
	{
		this.npcElement = npcElement;
		this.resultAction = resultAction;

		// The body runs once, because every path ends in break, so break works as an early exit.
		while (true)
		{
			//ウィンドウを生成
			CreateWindow();

			//ヘルプボタン表示
			window.SetHelpButtonActive(helpBookElement != null);

			//スタミナをセット
			window.SetStamina(defenseStatus.stamina);

			//ローカープレイヤーのランク(CU)でフィルタリング
			allRoomList = FilterRoomInfos(roomList);

			// This is null only when the roomList argument was null, so the rooms are then fetched
			// from the server. An empty filtered array is shown as it is, with no fetch.
			if (allRoomList == null)
			{
				//部屋一覧を更新開始していなかったら更新開始
				StartCoroutine(UpdateRoomInfo());
				break;
			}

			//ボタンを更新
			this.window.SetRoomInfos(allRoomList);
			break;
		}
	}

	/// <summary>
	/// ウィンドウを生成する。
	/// </summary>
	protected virtual void CreateWindow()
	{
		//ウィンドウを生成
		var go = CommonApiBase.CreateUi(GameSystemBase.UIRoot.gameObject, null, "Prefabs/Window/DefenseTopWindow", true);

		//ウィンドウBehaviourを取得
		window = go.GetComponent<DefenseTopWindow>();

		//Actionをセットアップ
		window.onClickCreate.AddListener(OnClickCreateRoomButton);
		// Every listener added here is removed in DestroyWindow, so the two methods must stay in
		// step when a handler is added.
		window.onClickClose.AddListener(OnClickCloseButton);
		window.onClickUpdate.AddListener(OnClickUpdateButton);
		window.onClickTicket.AddListener(OnClickStaminaButton);
		window.onClickRanking.AddListener(OnClickRankingButton);
		window.onClickHelpbook.AddListener(OnClickHelpButton);
		window.onClickRoom.AddListener(OnClickJoinRoomBar);
	}

	/// <summary>
	/// ウィンドウを破棄する。
	/// </summary>
	protected virtual void DestroyWindow()
	{
		// This uses Unity's overloaded bool check, so a window that is missing or already
		// destroyed returns early. That lets a button handler and OnDestroy both call this method.
		if (!window)
		{
			return;
		}

		//Actionを削除
		window.onClickRoom.RemoveListener(OnClickJoinRoomBar);
		window.onClickCreate.RemoveListener(OnClickCreateRoomButton);
		window.onClickUpdate.RemoveListener(OnClickUpdateButton);
		window.onClickTicket.RemoveListener(OnClickStaminaButton);
		window.onClickClose.RemoveListener(OnClickCloseButton);
		window.onClickRanking.RemoveListener(OnClickRankingButton);
		window.onClickHelpbook.RemoveListener(OnClickHelpButton);

		//ゲームオブジェクトを削除
		Destroy(window.gameObject);
	}

	#endregion
	#region privateMethod

	/// <summary>
	/// 部屋作成ボタンを押したときのコールバック
	/// </summary>
	private void OnClickCreateRoomButton()
	{
		//処理中なら処理を行わない
		if (isExecuting)
		{
			// This skips the handler while a room fetch or the help display is in progress.
			return;
		}

		//ウインドウを破棄する。
		DestroyWindow();

		//Actionを実行
		resultAction.Invoke(ResultType.CreateRoom, null);
	}

	/// <summary>
	/// とじるボタンを押したときのコールバック
	/// </summary>
	private void OnClickCloseButton()
	{
		//処理中なら処理を行わない
		if (isExecuting)
		{
			return;
		}

		//ウインドウを破棄する。
		DestroyWindow();

		//Actionを実行
		resultAction.Invoke(ResultType.Cancel, null);
	}

	/// <summary>
	/// 更新ボタンを押したときのコールバック
	/// </summary>
	private void OnClickUpdateButton()
	{
		//部屋一覧を更新開始
		StartCoroutine(UpdateRoomInfo());
	}

	/// <summary>
	/// スタミナボタンを押したときのコールバック
	/// </summary>
	private void OnClickStaminaButton()
	{
		//処理中なら処理を行わない
		if (isExecuting)
		{
			return;
		}

		//ウインドウを破棄する。
		DestroyWindow();

		//Actionを実行
		resultAction.Invoke(ResultType.Stamina, null);
	}

	/// <summary>
	/// ランキングボタンを押したときのコールバック
	/// </summary>
	private void OnClickRankingButton()
	{
		//処理中なら処理を行わない
		if (isExecuting)
		{
			return;
		}

		//ウインドウを破棄する。
		DestroyWindow();

		//Actionを実行
		resultAction.Invoke(ResultType.Ranking, null);
	}

	/// <summary>
	/// ヘルプボタンを押したときのコールバック
	/// </summary>
	private void OnClickHelpButton()
	{
		//処理中なら処理を行わない
		if (isExecuting)
		{
			return;
		}

		//ヘルプ要素が存在しない場合は以降の処理を行わない
		if (helpBookElement == null)
		{
			return;
		}

		//処理中フラグを上げる
		isExecuting = true;

		//ウィンドウを非表示にする
		window.gameObject.SetActive(false);

		//ヘルプコンテンツを表示
		HelpContentExec.Create(res => {

			//自身を破棄していたら以降の処理を行わない
			if (!this)
			{
				// The controller may have been destroyed while help was open; touching window or
				// isExecuting then would act on a dead object.
				return;
			}

			//ウィンドウを表示
			window.gameObject.SetActive(true);

			//処理中フラグを下げる
			isExecuting = false;
		}, helpBookElement);
	}

	// ルームバーをクリックしたときの処理
	private void OnClickJoinRoomBar(PvpRoomInfo info)
	{
		//処理中なら処理を行わない
		if (isExecuting)
		{
			return;
		}

		//ウインドウを破棄する。
		DestroyWindow();

		//Actionを実行
		resultAction.Invoke(ResultType.JoinRoom, info);
	}

	/// <summary>
	/// 部屋情報を更新する
	/// </summary>	
	private IEnumerator UpdateRoomInfo()
	{
		//処理中なら処理を行わない
		if (isExecuting)
		{
			yield break;
		}

		//処理中フラグを上げる
		isExecuting = true;

		//通信中ダイアログを表示
		CommonUtilBase.CreateConnectDialog();

		//部屋情報を取得
		yield return CommonApi.DefenseListRoomStart((reserveRoomNo, roomList) =>
		{
			//ローカープレイヤーのランク(CU)でフィルタリング
			allRoomList = FilterRoomInfos(roomList);

		}, 0);

		//ウィンドウが生成されていたら
		if(window != null)
		{
			//ボタンを更新
			window.SetRoomInfos(allRoomList);
		}

		//通信中ダイアログを削除
		CommonUtilBase.DeleteConnectDialog();

		//処理中フラグを下げる
		isExecuting = false;
	}

	/// <summary>
	/// 部屋情報をフィルタリングする
	/// </summary>
	private PvpRoomInfo[] FilterRoomInfos(PvpRoomInfo[] roomInfos)
	{
		//引数の部屋情報がnullだったらnullを返す
		if (roomInfos == null)
		{
			// A null input passes through as null, which Init treats as "not yet fetched".
			return null;
		}

		//選べる部屋のみのリストを返す
		return Array.FindAll(roomInfos, info =>
		{
			//防衛データを取得
			var defence = GlobalResources.GLOBAL_RESOURCES.defenseData.find(info.mission_no);
			// Rooms whose mission has no defense data are dropped from the list.
			if (defence == null)
			{
				return false;
			}

			//部屋情報のランクIDを含むならTrue、答えをかえす
			return npcElement.ContainShopNo(defence.shop_no);
		});
	}

	/// <summary>
	/// 防衛斥候ヒントの設定を行う
	/// </summary>
	public void SetHelpBookElement()
	{
		//開催中のワンタイムイベントを取得
		var contentInviteData = GlobalResources.GLOBAL_RESOURCES.contentInviteData;
		var campaignItem = contentInviteData.Find(UiWindowNameEnum.DefenseRoomSelectMenu);
		// helpBookElement stays null unless an entry for this menu exists and is enabled. Null
		// hides the help button and makes the help handler return early.
		if (campaignItem.HasValue)
		{
			var info = campaignItem.Value;
			if (info.isEnable)
			{
				helpBookElement = GlobalResources.GLOBAL_RESOURCES.helpBookData.find(campaignItem.Value.help_book_id);
			}
		}
	}
	#endregion
}
