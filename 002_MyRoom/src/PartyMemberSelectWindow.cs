/*
 * Shows a popup of actions on one selected party member: expel (Leader variant only), send a
 * friend request, visit their room, or close. Create loads the prefab for the chosen kind and runs
 * Init, which stores the result delegate. The caller must then call SetInfo with the target's
 * number and name, since the action paths use those fields. SetInfo also starts an asynchronous
 * room check that ungrays the room button. Clicks go through OnClickTask; close, back and expel
 * report to the delegate and destroy the window, and a finished friend request does the same from
 * its callback.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using MyRoomEdit;


// メンバー選択時のウインドウ
public class PartyMemberSelectWindow : UiPanelControl
{
	/// <summary>
	/// Picks which prefab Create loads; Leader also gets the expel button label text in Init.
	/// </summary>
	public enum SelectKind
	{
		Leader,						// リーダー
		Member,						// メンバー
	};

	[SerializeField] UILabel TitleLabel = null;
	/// <summary>
	/// Has no null default because the non-leader prefab may lack it; SetFocus checks it for null
	/// before use.
	/// </summary>
	[SerializeField] UILabel RejectButtonLabel;
	[SerializeField] UILabel FriendApplyButtonLabel = null;
	[SerializeField] UILabel CloseButtonLabel = null;
	[SerializeField] UILabel MyRoomButtonLabel = null;
	[SerializeField] UISprite MyRoomButtonSprite = null;
	[SerializeField] UILabel IDLabel = null;

	// 選択ユーザーのプレイヤーNo
	int tgt_playerNo;
	// 選択ユーザーの名前
	string tgt_name;
	// 実行時に呼び出されるdelegate
	Action<bool> result;
	//! 呼び出してきた側のGameObjectの保存用
	GameObject CallObj = null;

	/// <summary>
	/// Created in SetFocus, which Awake runs.
	/// </summary>
	UIFocusableComponent m_FocusCom = null;

	// 生成
	public static PartyMemberSelectWindow Create (System.Action<bool> res, SelectKind kind)
	{
		PartyMemberSelectWindow ret = null;
		switch (kind) {
		case SelectKind.Leader:
			// Both variants are created under the same UI root and differ only in prefab path.
			ret = CommonApiBase.CreateUi (GameConstants.UI_ROOT_PATH, "UI/UIParts/PartyMemberSelectWindowLeader").GetComponent<PartyMemberSelectWindow> ();
			break;
		case SelectKind.Member:
		default:
			ret = CommonApiBase.CreateUi (GameConstants.UI_ROOT_PATH, "UI/UIParts/PartyMemberSelectWindowNonLeader").GetComponent<PartyMemberSelectWindow> ();
			break;
		}
		// Init only sets the delegate and labels; button actions still need SetInfo to have filled
		// tgt_playerNo and tgt_name.
		ret.Init (res, kind);
		return ret;
	}
	protected override void Awake()
	{
		base.Awake();

		// 自分のルームへ移動ボタンの見た目は最初は灰色
		ChangeMyRoomButtonColor(false);

		// マイルームボタンのラベル設定
		MyRoomButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_ConstellationMyRoomButton);

		// SetFocus relies on each label's parent being its button object.
		SetFocus();
	}

	// Initialize
	// res	結果を返すdelegate
	// kind	メンバーか
	void Init(System.Action<bool> res, SelectKind kind)
	{
		// delegateの設定
		result = res;

		// 決定ボタンの設定
		// リーダーの場合のみ除名ボタンの文言を設定する
		if (kind == SelectKind.Leader)
		{
			// Only the Leader variant sets this text, matching the null check in SetFocus.
			RejectButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_GuildSelectWindowOK);
		}

		// フレンド申請ボタン
		FriendApplyButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_GuildSelectWindowFriendApply);
		CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_GuildSelectWindowClose);

		// depthを一番上まで持ってくるように設定する
		transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, -20.0f);
	}

	// セットアップ
	// in_playerNo	対象のプレイヤー番号
	// in_name		対象の名前
	// callObj		呼んできた側のGameObject
	public void SetInfo(
		int in_playerNo,
		string in_name,
		GameObject callObj)
	{
		// 対象のプレイヤー番別を保存
		tgt_playerNo = in_playerNo;
		// 対象の名前を保存　タイトルに設定
		tgt_name = in_name;
		TitleLabel.text = tgt_name;

		// WvWサーバーではフレンド申請ボタンを灰色にして押せなくする
		if (GameConstants.IsWvWServer(ServerInfo.currentServerInfo.serverGroupNo))
		{
			// Looks for a child named FriendApplyButton under the label's parent. Only the tint is
			// guarded by the null check; the collider is disabled unconditionally.
			Transform FriendButtonSprite = FriendApplyButtonLabel.transform.parent.Find("FriendApplyButton");
			if (FriendButtonSprite != null)
			{
				FriendButtonSprite.GetComponent<UISlicedSprite>().color = Color.gray;
			}
			FriendApplyButtonLabel.transform.parent.GetComponent<Collider>().enabled = false;
			FriendApplyButtonLabel.color = Color.gray;

			// 自分のルームへ移動ボタンの見た目は灰色に初期化しておく
			ChangeMyRoomButtonColor(false);
		}
		// Runs on every server, so the room button stays gray with the "checking" text until the
		// reply arrives.
		StartCoroutine(MyRoomButtonCheck(in_playerNo));

		// IDの表示
		IDLabel.text = string.Format(StringTable.TrimDoubleQuotes(StringTable.GetStringTable(StringTable.TableData.ST_UPLOADER_PLAYER_ID)), tgt_playerNo);

		// 呼んできた側のGameObjectを保存
		CallObj = callObj;
	}

	// 拒否タスク
	IEnumerator RejectTask ()
	{
		// The caller hears false only when the expel is declined; result (true) follows only
		// after the request is sent.
		bool yes_noFlag = false;
		// The lambda writes the captured local, which is read once the yes/no window task ends.
		System.Action<bool>	res = (flag) =>
		{
			yes_noFlag = flag;
		};
		yield return GuildManager.CreateYesNoWindowTask(
			res,
			StringTable.GetStringTable(StringTable.TableData.ST_PartyDlgDecisionConfirmation),
			string.Format(StringTable.GetStringTable(StringTable.TableData.ST_PartyDlgDecisionMemberExpel), tgt_name) + "\n\n" + StringTable.GetStringTable(StringTable.TableData.ST_CBil));
		// Only a yes answer sends the expel request; a no answer reports false to the caller.
		if (yes_noFlag)
		{
			// 除名要求をサーバーに送る パラメータはプレイヤー番号を入れる 
			NetManager.inst.SendPacket (new PartyExpelRequest (tgt_playerNo), true);

			// Reports true as soon as the packet is sent, without waiting for a server reply.
			result (true);
		}
		else
		{
			result (false);
		}
	}

	// フレンド申請タスク
	void FriendApplyTask()
	{
		// ウインドウを非表示に
		CommonUtilBase.SetActiveRecursively(gameObject, false);

		// フレンド申請のための入力欄を開く
		var dummy = FriendInputExec.Create(
			(res, message) =>
			{
				// False means the input was cancelled: the window is shown again and result is not
				// called, so the caller gets no answer yet.
				if (res)
				{
					// ここで検閲削除したメッセージを送る
					message = CommonUtilBase.ReplaceInvalidChars(message);

					// サーバーへフレンド申請!
					// 成功したら最後に閉じる
					FriendManager.m_inst.FriendApplyTask(tgt_playerNo, tgt_name, message, () =>
					{
						// コールバック
						result(false);

						// 自分を削除し終わった
						DestroyImmediate(gameObject);
					});
				}
				else
				{
					// ウインドウを再表示
					CommonUtilBase.SetActiveRecursively(gameObject, true);
				}
			}
			,StringTable.GetStringTable(StringTable.TableData.ST_FriendInputExec_YES)
			,string.Format(StringTable.GetStringTable(StringTable.TableData.ST_FriendApply0001), tgt_name)
			,StringTable.GetStringTable(StringTable.TableData.ST_FriendApplyDefaultMailString) + "#"
			,StringTable.GetStringTable(StringTable.TableData.ST_FriendInputExec_CLOSE)
		);
	}

	// 子オブジェクトのオンオフ切り替え
	void WindowChildOnOff(bool in_switchFlag)
	{
		// Hides only the children, not this object, so the coroutine running RejectTask on this
		// component keeps going while the window looks closed.
		for (int i = 0; i < transform.childCount; ++i)
		{
				GameObject anObj = transform.GetChild(i).gameObject;
				CommonUtilBase.SetActiveRecursively(anObj, in_switchFlag);
		}
	}

	// 子のボタンが押されたら
	public override void OnChildClick (GameObject component)
	{
		// Uses a coroutine because the YesButton path must wait for the confirm dialog before
		// destroying the window.
		StartCoroutine (OnClickTask (component));
	}

	// 子のボタンが押されたら
	IEnumerator OnClickTask (GameObject component)
	{
		if (component.name == "CloseButton")
		{
			// The caller is told false before the window is destroyed; yield break stops the other
			// name checks.
			result (false);

			// 自分を削除
			DestroyImmediate(gameObject);
			yield break;
		}

		if (component.name == "YesButton")
		{
			WindowChildOnOff(false);
			// Destroys only after RejectTask has called result; Destroy is deferred to the end of
			// the frame, unlike the other exits.
			yield return StartCoroutine(RejectTask());

			// 自分を削除
			Destroy(gameObject);
		}
		// These checks are separate ifs, but button names differ, so at most one matches.
		if (component.name == "FriendApplyButton")
		{
			FriendApplyTask ();
		}
		if (component.name == "MyRoomButton")
		{
			// Visiting a room neither calls result nor destroys this window.
			StartCoroutine(EnterMyRoom());
		}
	}
	// 戻るボタンが押されたら
	public override void OnBackKey()
	{
		// The back key behaves like the close button and reports false.
		result (false);

		// 自分を削除し終わった
		DestroyImmediate(gameObject);
	}

	// 自分のルームへ移動ボタンの見た目を制御する処理
	// flag true だったら見た目を有効にする 
	void ChangeMyRoomButtonColor(bool flag)
	{
		if (flag == true)
		{
			// ラベルの文言を設定
			MyRoomButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_ConstellationMyRoomButton);
			// 灰色だったらラベルのカラーとスプライトの明るさを生成時のサイズに戻す 見た目を有効化
			MyRoomButtonLabel.color = Color.white;
			MyRoomButtonSprite.color = Color.white;

			// ボタンを押せるように戻す
			GameObject MyRoomButtonFrame = MyRoomButtonSprite.transform.parent.gameObject;
			// The clickable collider sits on the sprite's parent frame, not on the sprite.
			MyRoomButtonFrame.GetComponent<Collider>().enabled = true;
		}
		// flagがfalseだったらボタンを灰色にして押せなくする
		else
		{
			// ボタンの見た目を灰色で初期化
			MyRoomButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_PARTY_CHECKING);
			MyRoomButtonLabel.color = Color.gray;
			MyRoomButtonSprite.color = Color.gray;

			// ボタンにぶら下がるコライダーを無効化
			GameObject MyRoomButtonFrame = MyRoomButtonSprite.transform.parent.gameObject;
			MyRoomButtonFrame.GetComponent<Collider>().enabled = false;
		}

	}

	// マイルームに入れるか確認してボタンの見た目を切り替える
	IEnumerator MyRoomButtonCheck(int playerNo)
	{
		// PlusCount here pairs with MinusCount in the callback, keeping the connection counter
		// balanced per request.
		ConnectCounter.GetInstance().PlusCount();
		yield return CommonApi.GetMyRoomBaseInfo((result, my_room_base_info) => 
		{
			ConnectCounter.GetInstance().MinusCount();

			// Only a positive capacity enables the button; for example, 0 keeps it gray and
			// unclickable.
			if (my_room_base_info.Capacity > 0)
			{
				ChangeMyRoomButtonColor(true);
			}
			else
			{
				ChangeMyRoomButtonColor(false);
			}
		}, playerNo);
	}

	// マイルーム移動の処理
	IEnumerator EnterMyRoom()
	{
		bool isEnter = false;
		YesNoExec yesNoExec = YesNoExec.Create(
			(res) => 
			{ 
				isEnter = res; 
			},
			StringTable.GetStringTable(StringTable.TableData.ST_ConstellationMyRoomButton),
			StringTable.GetStringTable(StringTable.TableData.ST_RoomActorInteractionMessage40));

		// Polls until the dialog object is destroyed; Unity's overloaded equality makes a
		// destroyed object compare equal to null.
		yield return new WaitUntil(() => yesNoExec == null);

		if (isEnter)
		{
			// The callback changes the map to the target player's room once SetRoomInfo finishes.
			yield return MyRoomEditManager.GetInstance().SetRoomInfo(
				() => { CommonApi.MapChangeCharactorRoom(tgt_playerNo); },
				tgt_playerNo,
				false);
		}
	}

	// foucs設定
	void SetFocus()
	{
		// Focus order is the expel button if present, then close, friend request and room.
		List<GameObject> focusObjList = new List<GameObject>();

		if (RejectButtonLabel != null)
		{
			focusObjList.Add(RejectButtonLabel.transform.parent.gameObject);
		}

		focusObjList.Add(CloseButtonLabel.transform.parent.gameObject);
		focusObjList.Add(FriendApplyButtonLabel.transform.parent.gameObject);
		focusObjList.Add(MyRoomButtonLabel.transform.parent.gameObject);

		// focus対象一括登録
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(focusObjList.ToArray(), UIFocusableComponent.OperationMode.NORMAL, gameObject);

		// Cancel moves focus to the close button rather than closing the window.
		m_FocusCom.onCancelKeyAction = () =>
		{
			m_FocusCom.SelectObject(CloseButtonLabel.transform.parent.gameObject, false);
		};
	}
}
