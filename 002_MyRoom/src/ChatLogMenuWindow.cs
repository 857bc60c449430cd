/*
 * Shows a menu window for a player picked from the chat log, with profile, friend request,
 * blacklist, report and close actions. Init receives the player's character number, name and chat
 * message plus a close callback; it sets the title, greys out two buttons on some server groups
 * and sets focus. Start fills the button texts and attaches a UiComponentControl to each button so
 * that clicks reach OnChildClick, which runs the matching handler. The profile and friend handlers
 * hide m_Root and show it again when their flow ends. Closing works only while m_Root is active.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// UiWindow クラス: チャットログ機能
/// </summary>
/// <remarks>
/// プレイヤー名からプレイヤー情報ウィンドウを開く
/// </remarks>
public class ChatLogMenuWindow : UiPanelControl
{
	/// <summary>
	/// ユーザー名
	/// </summary>
	[SerializeField] private UILabel m_TitleLabel;

	/// <summary>
	/// プロフィールボタンラベル
	/// </summary>
	[SerializeField] private UILabel m_ProfileLabel;

	/// <summary>
	/// フレンド申請ボタンラベル
	/// </summary>
	[SerializeField] private UILabel m_FriendButtonLabel;

	/// <summary>
	/// ブラックリスト登録ボタンラベル
	/// </summary>
	[SerializeField] private UILabel m_BlackListButtonLabel;

	/// <summary>
	/// 通報ボタンラベル
	/// </summary>
	[SerializeField] private UILabel m_ReportButtonLabel;

	/// <summary>
	/// 閉じるボタンラベル
	/// </summary>
	[SerializeField] private UILabel m_CloseButtonLabel;

	/// <summary>
	/// 自身を含むオブジェクトのルート
	/// </summary>
	[SerializeField] private GameObject m_Root;

	// 通報メッセージ
	private string m_Msg;

	// プレイヤー名
	private string m_Name;

	/// <summary>
	/// プレイヤーのキャラ番号
	/// </summary>
	private int m_CharaNo;

	/// <summary>
	/// 詳細チャットウィンドウのオブジェクト
	/// </summary>
	private GameObject m_DetailChatWindowObj;

	/// <summary>
	/// ウィンドウを閉じたときのコールバック
	/// </summary>
	private System.Action m_callback;

	/// <summary>
	/// Unity Event Method
	/// Initializerリスト登録
	/// </summary>
	private void Start()
	{
		// 静的テキスト一括登録
		SetText();

		// メニューボタン登録
		m_BlackListButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_FriendButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_ReportButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_CloseButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		// Each button is the parent object of its label, so all five buttons report clicks back to
		// this window through panelControll.
		m_ProfileLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
	}

	/// <summary>
	/// 静的テキスト設定
	/// </summary>
	private void SetText()
	{
		// The close button takes its text from the report table's close string, not from a chat
		// menu entry.
		m_FriendButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.STRTBL_SYSTEM_CHAT_MENU_FRIEND_REQUEST);
		m_CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.STRTBL_REPORT_CLOSE);
		m_BlackListButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.STRTBL_SYSTEM_CHAT_MENU_BLUK_REGIST);
		m_ReportButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.STRTBL_SYSTEM_CHAT_MENU_REPORT);
		m_ProfileLabel.text = StringTable.GetStringTable(StringTable.TableData.STRTBL_SYSTEM_PLAYER_PROFILE_TITLE);
	}

	/// <summary>
	/// ウィンドウを開いたとき(チャットログ参照時)
	/// </summary>
	public void Init(int charNo, string playerName, string msg, System.Action callback)
	{
		//タイトルの設定
		m_TitleLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.STRTBL_SYSTEM_CHAT_MENU_TITU), playerName);

		//WCの場合はブラックリストを伏せる(リストは出すけどボタンはグレーアウトし、詳細には飛ばない)
		if (GameConstants.IsWvWServer(ServerInfo.currentServerInfo.serverGroupNo) || GameConstants.IsSportServer(ServerInfo.currentServerInfo.serverGroupNo))
		{
			//灰色に塗ってRayCast切る
			Transform blackListButton = m_BlackListButtonLabel.transform.parent.Find("UISlicedSprite_ヨコ_UI_ライン_灰");
			// The grey line sprite is found by child name; if it is absent, only the label colour
			// and the collider are changed.
			if (blackListButton != null)
			{
				blackListButton.GetComponent<UISlicedSprite>().color = Color.gray;
			}
			m_BlackListButtonLabel.color = Color.gray;
			//当たり判定を消す
			m_BlackListButtonLabel.transform.parent.GetComponent<Collider>().enabled = false;

			//フレンドも禁止
			m_FriendButtonLabel.transform.parent.GetComponent<Collider>().enabled = false;
			// The friend button gets the same treatment: its collider is disabled, its label is
			// greyed and the same sprite lookup follows.
			m_FriendButtonLabel.color = Color.gray;

			Transform friendButtonLabel = m_FriendButtonLabel.transform.parent.Find("UISlicedSprite_ヨコ_UI_ライン_灰");
			if (friendButtonLabel != null)
			{
				friendButtonLabel.GetComponent<UISlicedSprite>().color = Color.gray;
			}
		}

		// 選択用に参照を持っておく
		m_CharaNo = charNo;
		// The profile, friend, blacklist and report handlers all read these stored values; m_Msg
		// is used only by the report handler.
		m_Name = playerName;
		m_Msg = msg;

		// The callback is invoked only from ClickCloseButton, after the window is destroyed.
		m_callback = callback;

		// The focus list still includes the blacklist and friend buttons when they have been
		// greyed out above.
		SetFocus();
	}

	/// <summary>
	/// オブジェクトクリック時のイベントメソッド
	/// </summary>
	public override void OnChildClick(GameObject component)
	{
		// The clicked object is matched against the buttons that hold the labels. A click on any
		// other child is ignored.
		if (component == m_BlackListButtonLabel.transform.parent.gameObject)
		{
			// The blacklist and report handlers run as coroutines that wait until the window they
			// spawn is destroyed.
			StartCoroutine(ClickBlackListButton());
		}
		else if (component == m_CloseButtonLabel.transform.parent.gameObject)
		{
			ClickCloseButton();
		}
		else if (component == m_FriendButtonLabel.transform.parent.gameObject)
		{
			StartCoroutine(ClickFriendButton());
		}
		else if (component == m_ProfileLabel.transform.parent.gameObject)
		{
			StartCoroutine(ClickProfileButton());
		}
		else if (component == m_ReportButtonLabel.transform.parent.gameObject)
		{
			StartCoroutine(ClickReportButton());
		}
	}

	/// <summary>
	/// バックキーの入力
	/// </summary>
	public override void OnBackKey()
	{
		//閉じる
		this.ClickCloseButton();
	}

	#region プロフィールボタンの処理
	/// <summary>
	/// プロフィールボタンクリック
	/// </summary>
	private IEnumerator ClickProfileButton()
	{
		//自分の要素を切る
		m_Root.SetActive(false);

		//プロフ画面をコール
		System.Action<FriendManager.Result> profileCloseDelegate = (res) =>
		  {
			  // 表示/非表示設定
			  m_Root.SetActive(true);
		  };

		//フレンドリストを1回コールし、自分自身のキャラナンバーとコールするサーバーを判定して
		//手動オープンするか問い合わせ通るか決める
		yield return CommonApi.ListingFriend(new System.Action<FriendInfo[]>(info =>
		{
			// Records whether a friend entry with this character number was found.
			bool isOpenNow = false;

			// The first entry whose inCharaNo matches m_CharaNo opens the profile from its
			// FriendInfo, and the search stops.
			for (int index = 0; index < info.Length; index++)
			{
				//フレンドリストに自分がいたら
				if (info[index].inCharaNo == m_CharaNo)
				{
					//フレンドプロフィールオープン
					FriendProfileExec.Create(profileCloseDelegate, info[index]);
					
					//オープン処理に入ったかも
					isOpenNow = true;

					break;
				}
			}

			// If nothing matched, or the list was empty, the profile is opened from the character
			// number alone.
			if (!isOpenNow)
			{
				//CharaNoから開く処理を呼び出す
				FriendProfileExec.Create(profileCloseDelegate, m_CharaNo);
			}
		}), true) ;
	}
	#endregion

	#region フレンド申請ボタンの処理
	/// <summary>
	/// フレンド申請ボタンクリック
	/// </summary>
	private IEnumerator ClickFriendButton()
	{
		// パネルの表示/非表示設定
		m_Root.SetActive(false);

		// The input dialog runs as a coroutine on NetManager.inst, and this method waits until it
		// finishes.
		yield return NetManager.inst.StartCoroutine(FriendManager.InputApplyMessage((result, message) =>
		{
			// If the dialog is cancelled, the panel is shown again at once. If it is accepted, the
			// message is passed through ReplaceInvalidChars, the friend request is sent, and the
			// panel is shown again when that task calls back.
			if (result)
			{

				string enterRoomMessage = CommonUtilBase.ReplaceInvalidChars(message);

				// フレンド申請
				FriendManager.m_inst.FriendApplyTask(m_CharaNo, m_Name, enterRoomMessage, () =>
				{
					// 表示/非表示設定
					m_Root.SetActive(true);
				});
			}
			else
			{
				//戻る
				m_Root.SetActive(true);
			}

		// 確認ダイアログ:「申請」
		},
			StringTable.GetStringTable(StringTable.TableData.STRTBL_SYSTEM_CHAT_MENU_FRIEND_REQUEST),

			// 確認ダイアログ:「{0}君に<br>フレンド申請するよ？」
			string.Format(StringTable.GetStringTable(StringTable.TableData.STRTBL_SYSTEM_CHAT_MENU_FRIEND_BODY), m_Name),

			// フレンド申請ごあいさつ文
			StringTable.GetStringTable(StringTable.TableData.STRTBL_SYSTEM_CHAT_MENU_FRIEND_MESSAGE) + m_Name,

			// 確認ダイアログ:「やめる」
			StringTable.GetStringTable(StringTable.TableData.STRTBL_SYSTEM_CHAT_MENU_CLOSE)
		));
	}
	#endregion

	#region ブラックリスト登録ボタンの処理
	/// <summary>
	/// ブラックリスト登録ボタンクリック
	/// </summary>
	private IEnumerator ClickBlackListButton()
	{
		GameObject blackListObj;
		// Blacklist and report use the same prefab, loaded by path; calling OpenRegist or
		// OpenReport selects the mode, and this window's gameObject is passed along.
		blackListObj = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/StaticObjects_UI_BlackList/ブラックリストウィンドウ"));

		//プレイヤのキャラナンバー、名前、自身のオブジェクトを渡す
		blackListObj.GetComponent<BlackListManager>().OpenRegist(m_CharaNo, m_Name, gameObject);

		// ウィンドウが閉じられるまで待機
		while (blackListObj != null)
		{
			// This loop checks once per frame. Unity's overloaded null comparison makes the
			// reference equal null once the spawned window has been destroyed.
			yield return null;
		}
	}
	#endregion
	#region 通報ボタンの処理  
	/// <summary>
	/// 通報ボタンクリック
	/// </summary>
	private IEnumerator ClickReportButton()
	{
		GameObject reportObject;
		// This loads the same prefab as the blacklist handler; OpenReport also receives the chat
		// message m_Msg.
		reportObject = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/StaticObjects_UI_BlackList/ブラックリストウィンドウ"));

		//プレイヤのキャラナンバー、メッセージ、名前、自身のオブジェクトを渡す
		reportObject.GetComponent<BlackListManager>().OpenReport(m_CharaNo, m_Msg, m_Name, gameObject);

		// ウィンドウが閉じられるまで待機
		while (reportObject != null)
		{
			yield return null;
		}
	}
	#endregion

	#region 閉じるボタン
	/// <summary>
	/// とじるボタン
	/// </summary>
	private void ClickCloseButton()
	{
		// While the profile or friend flow has hidden m_Root, close requests from the button or
		// the back key are ignored.
		if (m_Root.activeInHierarchy)
		{
			// Unity's Destroy takes effect at the end of the frame, so the callback below still
			// runs from this component.
			Destroy(this.gameObject);

			if (m_callback != null)
			{
				m_callback();
			}
		}
	}
	#endregion

	/// <summary>
	/// ダイアログのフォーカスを設定する
	/// </summary>
	private void SetFocus()
	{
		// The buttons are passed in the order given by GetFocusObjList, using NORMAL mode, with
		// this window's gameObject passed as the last argument.
		UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, this.gameObject);
	}

	/// <summary>
	/// ダイアログのフォーカス設定に使用する情報のリストを返す
	/// </summary>
	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> retList = new List<GameObject>();

		// Focus order follows the visual order: profile, friend, blacklist, report, then close.
		retList.Add(m_ProfileLabel.transform.parent.gameObject);
		retList.Add(m_FriendButtonLabel.transform.parent.gameObject);
		retList.Add(m_BlackListButtonLabel.transform.parent.gameObject);
		retList.Add(m_ReportButtonLabel.transform.parent.gameObject);
		retList.Add(m_CloseButtonLabel.transform.parent.gameObject);

		return retList;
	}
}
