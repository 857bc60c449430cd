/*
 * Shows a profile panel for another player's character, opened from the friend menu, a search
 * result, a ranking or a street stall. Each Create overload loads the same "FriendProfile" prefab
 * and calls the matching SetInfo, which fills the labels, asks the server for the full profile,
 * then calls SetWindow to pick the buttons for the kind and SetFocus. SetWindow reads flags that
 * Awake sets, so Awake must have run first. Clicks are routed by GameObject name in OnClickTask to
 * sub-flows that mostly hide this panel and restore it with SetWindow when the child window
 * closes. Closing paths report a FriendManager.Result through the stored callback and destroy the
 * panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// A UiPanelControl whose children forward clicks to OnChildClick and back-key presses to
/// OnBackKey.
/// </summary>
public class FriendProfileExec
	: UiPanelControl
{
	/// <summary>
	/// Info表示の種類
	/// </summary>
	public enum FriendProfileKind
	{
		/// <summary>
		/// Search and Ranking both fall into SetWindow's final branch (friend application), and
		/// ApplyExec treats every kind except FriendMenu as a friend application.
		/// </summary>
		Search		= 0,	// 検索
		FriendMenu	= 1,	// フレンドメニュー
		Ranking		= 2,	// ランキング
		StreetStall	= 3,	// 露店
	}

	/// <summary>
	/// Opaque gray used by ChangeFriendApplyButtonActive for the disabled apply button's background
	/// and label.
	/// </summary>
	private readonly Color32 OFF_BUTTON_COLOR	= new Color32(121, 121, 121, 0xff);
	/// <summary>
	/// Key into constData whose first value is a comma-separated list of field numbers;
	/// CheckMyRooomButtonShowMap hides the my-room button on underground fields in that list.
	/// </summary>
	protected static readonly string IgnoreLobbyFieldNoKey	= "YOHMA_IGNOR_LOBBY_FIELDNO"; 

	// -------------------------------------
	// serialize

	/// <summary>
	/// 文字：文字列
	/// </summary>
	[SerializeField]
	private UILabel	LeftTitleLabel;
	[SerializeField]
	private UILabel	RightTitleLabel;
	[SerializeField]
	private UILabel	NameTextLabel;
	[SerializeField]
	private UILabel	IDTextLabel;
	[SerializeField]
	private UILabel	LevelTextLabel;
	[SerializeField]
	private UILabel	JobTextLabel;
	[SerializeField]
	private UILabel	InspectionTextLabel;
	[SerializeField]
	private UILabel	GuildTextLabel;
	[SerializeField]
	private UILabel	MessageTextLabel;
	/// <summary>
	/// Its text and color are rewritten by ChangeMyRoomButtonColor, and its parent object is the
	/// my-room focus target.
	/// </summary>
	[SerializeField]
	private UILabel	MyRoomButtonLabel;
	[SerializeField]
	private UILabel	ApplyButtonLabel;
	[SerializeField]
	private UILabel	RemoveButtonLabel;
	[SerializeField]
	private UILabel	InviteButtonLabel;
	[SerializeField]
	private UILabel	AchieveButtonLabel;
	[SerializeField]
	private UILabel	LeagueResultButtonLabel;
	/// <summary>
	/// The parent's name identifies the back button in OnClickTask, and the parent is also the
	/// cancel-key focus target.
	/// </summary>
	[SerializeField]
	private UILabel	BackButtonLabel;

	/// <summary>
	///　値：文字列
	/// </summary>
	[SerializeField]
	private UILabel	NameLabel;
	[SerializeField]
	private UILabel	IDLabel;
	[SerializeField]
	private UILabel	LevelLabel;
	[SerializeField]
	private UILabel	JobLabel;
	[SerializeField]
	private UILabel	InspectionLabel;
	[SerializeField]
	private UILabel	GuildLabel;
	[SerializeField]
	private UILabel	MessageLabel;

	/// <summary>
	/// 申請ボタン
	/// </summary>
	[SerializeField]
	private GameObject	ApplyButtonObj;
	/// <summary>
	/// Tinted together with ApplyButtonLabel by ChangeFriendApplyButtonActive.
	/// </summary>
	[SerializeField]
	private UISlicedSprite	ApplyButtonBack;

	/// <summary>
	/// パーティー勧誘ボタン
	/// </summary>
	[SerializeField]
	private GameObject	InviteButtonObj;
	[SerializeField]
	private UISlicedSprite	InviteButtonBack;

	/// <summary>
	/// フレンド削除ボタン
	/// </summary>
	[SerializeField]
	private GameObject	RemoveButtonObj;

	/// <summary>
	/// 実績ボタン
	/// </summary>
	[SerializeField]
	private GameObject	AchieveButtonObj;

	/// <summary>
	/// マイルームボタン
	/// </summary>
	[SerializeField]
	private UISprite		MyRoomButtonSprite;

	/// <summary>
	/// リーグ結果ボタン
	/// </summary>
	[SerializeField]
	private GameObject LeagueResultButtonObj;

	// -------------------------------------
	// member

	/// <summary>
	/// プロフィール
	/// </summary>
	private GetCharacterProfileRespons.CharacterProfileInfo	m_prof;

	/// <summary>
	/// パーティーにいるかどうか
	/// </summary>
	private bool partyFlag;

	/// <summary>
	/// プレイヤーNo
	/// </summary>
	private int		m_playerNo;

	/// <summary>
	/// 名前
	/// </summary>
	private string	m_name;

	/// <summary>
	/// FriendAPIから取れる情報
	/// </summary>
	private FriendInfo	friendInfo;

	/// <summary>
	/// 結果通知
	/// </summary>
	private System.Action<FriendManager.Result>	result;

	/// <summary>
	/// 技能ランキング有効化フラグ
	/// </summary>
	private bool m_enableLeagueMode = false;

	/// <summary>
	/// フレンドかどうか
	/// </summary>
	private bool m_is_friend = false;

	/// <summary>
	/// マイルームボタン、地上ボタンの表示チェック
	/// </summary>
	private bool isMyRoomButtonShowMap = false;

	/// <summary>
	/// Info表示の種類
	/// </summary>
	private FriendProfileKind		kind;

	/// <summary>
	/// Created in SetFocus; its cancel-key action moves focus to the back button instead of closing
	/// the panel.
	/// </summary>
	private UIFocusableComponent m_FocusCom;

	// -------------------------------------
	// function

	/// <summary>
	/// フレンドメニューから生成
	/// </summary>
	public static FriendProfileExec Create(System.Action<FriendManager.Result> res, FriendInfo in_friendInfo)
	{
		// Friend menu path: the FriendInfo is stored, so ApplyExec can later read its login state.
		FriendProfileExec exec = CommonApiBase.CreateUi("UiPrefabPath", "FriendProfile").GetComponent<FriendProfileExec>();
		exec.SetInfo(res, in_friendInfo, FriendProfileKind.FriendMenu);
		return exec;
	}

	/// <summary>
	/// 検索結果から生成
	/// </summary>
	public static FriendProfileExec Create(System.Action<FriendManager.Result> res, NearCharacterInfoResponse.NearCharacterInfo char_info)
	{
		// Search path: name, level and job come from the nearby-character record, and the rest
		// arrives with the profile request.
		FriendProfileExec exec = CommonApiBase.CreateUi("UiPrefabPath", "FriendProfile").GetComponent<FriendProfileExec>();
		exec.SetInfo(res, char_info, FriendProfileKind.Search);
		return exec;
	}

	/// <summary>
	/// ランキングから生成
	/// </summary>
	public static FriendProfileExec Create(System.Action<FriendManager.Result> res, int in_playerNo)
	{
		// Ranking path: starts the loading coroutine without waiting, so the returned panel is
		// filled in later.
		FriendProfileExec exec = CommonApiBase.CreateUi("UiPrefabPath", "FriendProfile").GetComponent<FriendProfileExec>();
		exec.SetInfo(res, in_playerNo, FriendProfileKind.Ranking);
		return exec;
	}

	/// <summary>
	/// 露店から生成
	/// </summary>
	public static IEnumerator Create(System.Action<FriendManager.Result> res, System.Action<FriendProfileExec> prof, int in_playerNo)
	{
		FriendProfileExec exec = CommonApiBase.CreateUi("UiPrefabPath", "FriendProfile").GetComponent<FriendProfileExec>();
		// Waits for the whole load (profile and friend list) before handing the panel to the
		// caller.
		yield return exec.SetInfo(res, in_playerNo, FriendProfileKind.StreetStall);
		prof(exec);
	}

	/// <summary>
	/// Builds the parts that do not depend on the target player: static labels, back-key routing
	/// and the flags SetWindow reads.
	/// </summary>
	protected override void Awake()
	{
		// 子のコンポーネントをバックキーリダイレクト
		AddRedirectComponentToAllChild(gameObject);

		// SetText writes the heading and button captions; the value labels are filled later by
		// SetInfo.
		SetText();

		// Input events from the base panel go to BackEvent.
		this.inputEvent += () => {
			BackEvent();
		};

		// 技能ランキング有効
		m_enableLeagueMode = LeagueUtil.IsEnableLeagueMode();

		// The my-room button starts gray and unclickable; MyRoomButtonCheck enables it only when
		// the target's room reports capacity above zero.
		ChangeMyRoomButtonColor(false);
		isMyRoomButtonShowMap = CheckMyRooomButtonShowMap();
		// partyFlag ends up true only when the party member array is non-null and has at least one
		// entry; it gates the party invite button in SetWindow.
		partyFlag = true;
		if (PartyManager.inst.memberInfoS == null) {
			partyFlag = false;
		} else {
			if (PartyManager.inst.memberInfoS.Length <= 0) {
				partyFlag = false;
			}
		}
		// With league mode off the league result button is hidden here; SetWindow also keeps it
		// hidden in every branch.
		if (!m_enableLeagueMode) {
			CommonUtilBase.SetActiveRecursively(LeagueResultButtonObj, false);
		}
	}

	/// <summary>
	/// 文字設定
	/// </summary>
	private void SetText()
	{
		// Each caption is looked up in StringTable, so the shown text follows the current language
		// table.
		LeftTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_BASIC_INFO);
		RightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_STATUS);
		NameTextLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_NAME);
		IDTextLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_CHARACTER_NO);
		JobTextLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_JOB);
		GuildTextLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_GRUOP);
		InspectionTextLabel.text = StringTable.GetStringTable(StringTable.TableData.SCHD_INFO_STATUS);
		ApplyButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_ORG_REQUEST);
		RemoveButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_FRD_REMOVE);
		InviteButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_INVITATION);
		AchieveButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_ACHIEVE);
		LeagueResultButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_LEAGUE_RESULT_WINDOW);
		BackButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_BACK);
		MessageTextLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_MESSAGE);
		MyRoomButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_MYROOM);
	}

	/// <summary>
	/// セットアップ
	/// </summary>
	/// <param name="res">Res.</param>
	/// <param name="char_info">Character info.</param>
	public void SetInfo( System.Action<FriendManager.Result> res, NearCharacterInfoResponse.NearCharacterInfo char_info, FriendProfileExec.FriendProfileKind in_kind)
	{
		// Stored first because every closing path calls it.
		result = res;

		this.m_playerNo = char_info.player_no;
		this.m_name = char_info.name;
		this.NameLabel.text = this.m_name;

		// The ID caption is a format string from StringTable with the player number as its only
		// argument; e.g. player 12345 gives that table text with 12345 inserted.
		this.IDLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.ST_ID), this.m_playerNo);
		this.LevelLabel.text = char_info.level.ToString();
		this.JobLabel.text = GlobalResources.GLOBAL_RESOURCES.jobData.GetFullName(char_info.job_no);
		// Cleared so no stale text shows while the profile request is pending.
		this.MessageLabel.text = string.Empty;

		// Not awaited: guild, message and inspection labels fill in when the callback runs,
		// possibly after SetWindow and SetFocus below.
		CommonApi.GetCharacterProfileStart( (GetCharacterProfileRespons.CharacterProfileInfo prof) => {
			m_prof = prof;
			SetCharacterProfileCommonElements(m_prof);
		},
		m_playerNo);

		//すべてのフレンド一覧にNearAPIから帰ってきたときはマイルームボタンのチェック
		StartCoroutine(MyRoomButtonCheck(char_info.player_no));

		// kind must be set before SetWindow, which branches on it.
		this.kind = in_kind;
		SetWindow();
		SetFocus();
	}

	/// <summary>
	/// セットアップ
	/// </summary>
	/// <param name="res">Res.</param>
	/// <param name="in_friendInfo">Friend info.</param>
	public void SetInfo( System.Action<FriendManager.Result> res, FriendInfo in_friendInfo, FriendProfileExec.FriendProfileKind in_kind)
	{
		// Same flow as the search overload, but the data comes from a FriendInfo, which is kept
		// for ApplyExec's login check.
		result = res;

		this.friendInfo = in_friendInfo;
		this.m_name = friendInfo.inCharaName;
		this.NameLabel.text = this.m_name;

		this.m_playerNo = friendInfo.inCharaNo;
		this.LevelLabel.text = friendInfo.inLevel.ToString();
		this.JobLabel.text = GlobalResources.GLOBAL_RESOURCES.jobData.GetFullName(friendInfo.inJobNo);
		// Uses inCharaNo directly; it equals m_playerNo set above.
		this.IDLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.ST_ID), friendInfo.inCharaNo);
		this.MessageLabel.text = string.Empty;

		CommonApi.GetCharacterProfileStart( (GetCharacterProfileRespons.CharacterProfileInfo prof) => {
			m_prof = prof;
			SetCharacterProfileCommonElements(m_prof);
		},
		m_playerNo);

		//すべてのフレンド一覧にFriendInfoが帰ってくるのでマイルームボタンのチェック
		StartCoroutine(MyRoomButtonCheck(in_friendInfo.inCharaNo));

		this.kind = in_kind;
		SetWindow();
		SetFocus();
	}

	/// <summary>
	/// マイルームに招待を表示するかCheck
	/// </summary>
	private bool CheckMyRooomButtonShowMap()
	{
		// 地下は非表示にする
		{
			// Looks up the field of the current channel; only underground fields can hide the
			// button.
			FieldElement fe = GlobalResources.GLOBAL_RESOURCES.fieldData.find(NetManager.inst.channelFieldNo);
			if (fe.field_type == FieldType.FieldType_Underground)
			{
				// With no such const entry, every underground field still shows the button.
				var constElement = GlobalResources.GLOBAL_RESOURCES.constData.Find(IgnoreLobbyFieldNoKey);

				if (constElement != null)
				{
					// Only the first value is read; RemoveEmptyEntries drops empty pieces, so
					// "10,,20" becomes ["10","20"].
					string[] allValues = constElement.value[0].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

					int tempNumber = 0;

					for (int i = 0; i < allValues.Length; ++i)
					{
						// Entries that are not integers are skipped instead of failing the check.
						if (int.TryParse(allValues[i], out tempNumber))
						{
							// Example: current field 20 with list "10,20" returns false and the
							// button is hidden; field 30 falls through to true.
							if (tempNumber == fe.field_no)
							{
								return false;
							}
						}
					}
				}
			}
		}

		return true;
	}

	/// <summary>
	/// セットアップ
	/// </summary>
	/// <param name="res">アクション.</param>
	/// <param name="in_playerNo">In player no.</param>
	public Coroutine SetInfo( System.Action<FriendManager.Result> res, int in_playerNo, FriendProfileExec.FriendProfileKind in_kind)
	{
		// Returns the Coroutine so the street-stall Create can yield until loading is done.
		return StartCoroutine ( setInfo( res, in_playerNo, in_kind));
	}

	/// <summary>
	/// Full load for callers that only know a player number: profile, name, level and job all come
	/// from the server, plus whether the player is already a friend.
	/// </summary>
	public IEnumerator setInfo( System.Action<FriendManager.Result> res, int in_playerNo, FriendProfileExec.FriendProfileKind in_kind)
	{
		// The connect dialog stays up across both server calls and is removed only at the end.
		CommonUtilBase.CreateConnectDialog();

		result = res;

		// Activates the whole panel.
		CommonUtilBase.SetActiveRecursively(this.gameObject, true);

		this.kind = in_kind;

		// First SetWindow runs with m_is_friend still false, so the apply button is visible until
		// the friend list answers.
		SetWindow();

		this.m_playerNo = in_playerNo;
		// Waiting here lets the lines below read m_prof, which the callback sets.
		yield return CommonApi.GetCharacterProfileStart( (GetCharacterProfileRespons.CharacterProfileInfo prof) => {
			m_prof = prof;
			SetCharacterProfileCommonElements(m_prof);
		},
		m_playerNo);

		// m_is_friend becomes true when any listed friend has this player number; an empty list
		// leaves it false.
		yield return CommonApi.ListingFriend((FriendInfo[] friend_infos) => {
			m_is_friend = Array.FindIndex(friend_infos,(friend_info) => friend_info.inCharaNo == m_playerNo) >= 0;
		}, false);

		{
			var name_label = this.NameLabel;
			// Depends on the profile callback having run during the wait above.
			m_name = m_prof.character_name;
			name_label.text = m_name;
		}
		this.IDLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.ST_ID), this.m_playerNo);
		this.LevelLabel.text = m_prof.level.ToString();
		this.JobLabel.text = GlobalResources.GLOBAL_RESOURCES.jobData.GetFullName(m_prof.job_no);

		CommonUtilBase.DeleteConnectDialog();

		// Second SetWindow applies the loaded m_is_friend, hiding the apply button for an existing
		// friend.
		SetWindow();
		SetFocus();
	}

	/// <summary>
	/// プロフィール表示内容のうちのの共通部分をセットします。
	/// </summary>
	/// <param name="profile">対象のプロフィール</param>
	private void SetCharacterProfileCommonElements(GetCharacterProfileRespons.CharacterProfileInfo profile)
	{
		this.GuildLabel.text = profile.guild_name;
		// The message first goes through the NG-word table, then ReplaceInvalidChars, before
		// display.
		this.MessageLabel.text = CommonUtilBase.ReplaceInvalidChars(GlobalResources.GLOBAL_RESOURCES.wordNGChatData.changeString(profile.message));

		// The inspection value is shown as a money amount only when the profile has
		// release_enabled; otherwise the closed text is shown.
		if (profile.release_enabled) {
			this.InspectionLabel.text = CommonUtil.GetTextOfMoneyAmount(profile.inspection_index, false);
		} else {
			this.InspectionLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_CLOSE);
		}
	}

	/// <summary>
	/// 申請ボタン有効化
	/// </summary>
	/// <param name="enable">有効化フラグ</param>
	private void ChangeFriendApplyButtonActive(bool enable)
	{
		// Turning off the collider is what blocks clicks; the color change only shows the state.
		ApplyButtonObj.GetComponent<Collider>().enabled = enable;
		if (enable) {
			ApplyButtonBack.color = Color.white;
			ApplyButtonLabel.color = Color.white;
		} else {
			ApplyButtonBack.color = OFF_BUTTON_COLOR;
			ApplyButtonLabel.color = OFF_BUTTON_COLOR;
		}
	}

	/// <summary>
	/// 表示種類に応じてボタンを設定
	/// </summary>
	public void SetWindow()
	{
		// Friend menu: the apply button means party request and is enabled only when partyFlag is
		// true.
		if (kind == FriendProfileKind.FriendMenu)
		{
			// フレンドメニューからはパーティー申請
			ChangeFriendApplyButtonActive(partyFlag);
			ApplyButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_ORG_REQUEST);
			CommonUtilBase.SetActiveRecursively(InviteButtonObj, false);
			CommonUtilBase.SetActiveRecursively(AchieveButtonObj, true);

			// The league result button is placed at local y 10 here and -90 in the last branch; x
			// is kept and z reset to 0.
			if (m_enableLeagueMode) {
				LeagueResultButtonObj.SetActive(true);

				var trans = this.LeagueResultButtonObj.transform;
				var pos = this.LeagueResultButtonObj.transform.localPosition;
				trans.localPosition = new Vector3(pos.x, 10f, 0f);
			} else {
				LeagueResultButtonObj.SetActive(false);
			}

			// The my-room button's parent is shown according to the underground check done in
			// Awake.
			MyRoomButtonSprite.transform.parent.gameObject.SetActive(isMyRoomButtonShowMap);
		}
		else if (kind == FriendProfileKind.StreetStall)
		{
			// Street stall: only the apply button can remain, and only for a player who is not yet
			// a friend.
			ApplyButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_FRD_APPLY);
			ApplyButtonObj.SetActive(!m_is_friend);
			InviteButtonObj.SetActive(false);
			AchieveButtonObj.SetActive(false);
			RemoveButtonObj.SetActive(false);
			LeagueResultButtonObj.SetActive(false);
			MyRoomButtonSprite.transform.parent.gameObject.SetActive(false);
		}
		else
		{
			// フレンド申請
			ApplyButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_FRD_APPLY);
			// Search and ranking: friend application, hidden when m_is_friend is already true.
			ApplyButtonObj.SetActive(!m_is_friend);
			CommonUtilBase.SetActiveRecursively(InviteButtonObj, false);
			CommonUtilBase.SetActiveRecursively(RemoveButtonObj, false);
			CommonUtilBase.SetActiveRecursively(AchieveButtonObj, false);

			if (m_enableLeagueMode) {
				CommonUtilBase.SetActiveRecursively(LeagueResultButtonObj, true);

				var trans = this.LeagueResultButtonObj.transform;
				var pos = this.LeagueResultButtonObj.transform.localPosition;
				trans.localPosition = new Vector3(pos.x, -90f, 0f);
			} else {
				CommonUtilBase.SetActiveRecursively(LeagueResultButtonObj, false);
			}

			MyRoomButtonSprite.transform.parent.gameObject.SetActive(isMyRoomButtonShowMap);
		}

		// This runs last, so on a WvW server group the apply button is always disabled, whatever
		// the branch above set. In the FriendMenu branch it also keeps the result of
		// ChangeFriendApplyButtonActive(partyFlag).
		ChangeFriendApplyButtonActive( (kind != FriendProfileKind.FriendMenu || partyFlag) && !GameConstants.IsWvWServer(ServerInfo.currentServerInfo.serverGroupNo));
	}

	/// <summary>
	/// 申請ボタン押下時の処理
	/// </summary>
	/// <returns></returns>
	IEnumerator ApplyExec()
	{
		// Everything except the friend menu sends a friend application with a message typed in
		// FriendInputExec.
		if (kind != FriendProfileKind.FriendMenu)
		{
			// フレンド申請する
			CommonUtilBase.SetActiveRecursively(this.gameObject, false);
			FriendInputExec.Create(
				(res, message) =>
				{
					if (res)
					{
						// The typed message is cleaned with ReplaceInvalidChars before sending.
						string applyMessage = CommonUtilBase.ReplaceInvalidChars(message);
						FriendManager.m_inst.FriendApplyTask( m_playerNo, m_name, applyMessage,
							() => {
								// After the application task finishes, the caller is told Close
								// and the panel is destroyed.
								result(FriendManager.Result.Close);
								DestroyImmediate( this.gameObject);
							});
					}
					else
					{
						CommonUtilBase.SetActiveRecursively(this.gameObject, true);
						// SetWindow is rerun on return because reactivation does not restore the
						// per-kind button layout.
						SetWindow();
					}
				},
				StringTable.GetStringTable(StringTable.TableData.ST_FRD_APPLY),
				string.Format(
					StringTable.GetStringTable(StringTable.TableData.ST_FRD_APPLY_MESSAGE),
					m_name
				),
				StringTable.GetStringTable(StringTable.TableData.ST_TARGET_CHARACTER)
					+ StringTable.StringTableGetValue("SystemSymbol-03"),
				StringTable.GetStringTable(StringTable.TableData.ST_ENTRY)
			);
		}
		else if (PartyManager.inst.memberInfoS == null
			|| PartyManager.inst.memberInfoS.Length >= PartyManager.PARTY_MEMBER_MAX)
		{
			// 勧誘できない
			CommonUtilBase.SetActiveRecursively(this.gameObject, false);
			OkWindowExec.Create(
				(res) => {
					CommonUtilBase.SetActiveRecursively(this.gameObject, true);
					SetWindow();
				},
				StringTable.GetStringTable(StringTable.TableData.ST_PARTY_INVITATION),
				StringTable.GetStringTable(StringTable.TableData.ST_PARTY_INVITE_NG));
		}
		else if (!friendInfo.inLogined)
		{
			// ログインしていない
			CommonUtilBase.SetActiveRecursively(this.gameObject, false);
			OkWindowExec.Create(
				(res) => {
					CommonUtilBase.SetActiveRecursively(this.gameObject, true);
					SetWindow();
				},
				StringTable.GetStringTable(StringTable.TableData.ST_PARTY_INVITATION),
				string.Format(StringTable.GetStringTable(StringTable.TableData.ST_FRD_OFFLINE_PARTY_CONFIRM), friendInfo.inCharaName));
		}
		else
		{
			// パーティーに勧誘する
			CommonUtilBase.SetActiveRecursively(this.gameObject, false);
			FriendInputExec.Create(
				(res, message) =>
				{
					// On confirm the panel is shown but its children hidden while PartyApplyExec
					// runs, so no button can be pressed twice.
					CommonUtilBase.SetActiveRecursively(this.gameObject, true);
					if (res)
					{
						CommonUtilBase.SetChildActiveRecursively(this.gameObject, false);
						StartCoroutine(PartyApplyExec(message));
					}
					else
					{
						SetWindow();
					}
				},
				StringTable.GetStringTable(StringTable.TableData.ST_PARTY_INVITATION),
				string.Format(
					StringTable.GetStringTable(StringTable.TableData.ST_FRD_INVITE_MESSAGE),
					m_name
				),
				StringTable.GetStringTable(StringTable.TableData.ST_TARGET_CHARACTER)
					+ StringTable.StringTableGetValue("SystemSymbol-03"),
				StringTable.GetStringTable(StringTable.TableData.ST_INVITE_SEND)
			);
		}
		yield break;
	}

	/// <summary>
	/// パーティー申請
	/// </summary>
	/// <returns></returns>
	IEnumerator PartyApplyExec(string message)
	{
		// If FriendManager's info was fetched less than 180 seconds ago, the invite is sent
		// without re-checking; e.g. fetched 100 s ago sends directly, 200 s ago refreshes first.
		if (DateTime.Now - FriendManager.m_inst.infoGetTime < TimeSpan.FromSeconds(180.0d))
		{
			FriendManager.m_inst.PartyApplyTask(m_playerNo, m_name, message, () => {
				result(FriendManager.Result.Close);
				DestroyImmediate(this.gameObject);
			});
			yield break;
		}

		// Starts empty so the search below finds nothing if the listing callback does not run.
		FriendInfo[] friendInfos = new FriendInfo[0];

		CommonUtilBase.CreateConnectDialog();
		// Refreshes the friend list to check that the target is still a friend and online.
		yield return CommonApi.ListingFriend((FriendInfo[] in_info) => {
			friendInfos = in_info;
		}, true);

		FriendInfo? targetInfo = null;
		foreach (FriendInfo info in friendInfos)
		{
			// Stops at the first entry with this player number.
			if (info.inCharaNo == m_playerNo)  //フレンドだった時
			{
				targetInfo = info;
				break;
			}
		}

		CommonUtilBase.DeleteConnectDialog();

		// The invite is sent only for a listed friend who is logged in; anything else gets the
		// offline message.
		if (targetInfo.HasValue && targetInfo.Value.inLogined)
		{
			FriendManager.m_inst.PartyApplyTask(m_playerNo, m_name, message, () => {
				result(FriendManager.Result.Close);
				DestroyImmediate(this.gameObject);
			});
		}
		else
		{
			// The panel closes after the notice, instead of returning to the profile.
			OkWindowExec.Create((res) => {
					result(FriendManager.Result.Close);
					DestroyImmediate(this.gameObject);
				},
				StringTable.GetStringTable(StringTable.TableData.ST_PARTY_INVITATION),
				string.Format(StringTable.GetStringTable(StringTable.TableData.ST_FRD_OFFLINE_PARTY_CONFIRM), m_name)
				);
		}
	}


	/// <summary>
	/// フレンド削除
	/// </summary>
	/// <returns></returns>
	IEnumerator FriendRemoveExec()
	{
		CommonUtilBase.CreateConnectDialog();

		// Starts as FAIL, so if the callback never sets it the removal is reported as rejected.
		ServerApiResult a_res = ServerApiResult.GAMEAPIRESULT_FAIL;

		yield return CommonApi.DelFriend ((ServerApiResult obj) => {
			a_res = obj;				
		},
		m_playerNo);

		string title = string.Empty;
		string message = string.Empty;

		// Success shows a confirmation naming the removed player; any other result shows a generic
		// rejection.
		if (a_res == ServerApiResult.GAMEAPIRESULT_OK)
		{
			title = StringTable.GetStringTable(StringTable.TableData.ST_CONFIRM);
			message = string.Format(StringTable.GetStringTable(StringTable.TableData.ST_FRD_REMOVE_MESSAGE), m_name);
		}
		else
		{
			title = StringTable.GetStringTable(StringTable.TableData.ST_ERROR);
			message = StringTable.GetStringTable(StringTable.TableData.ST_FRD_REJECTED);
		}

		CommonUtilBase.DeleteConnectDialog();

		// The panel stays hidden under the result window and is destroyed when that window closes.
		CommonUtilBase.SetActiveRecursively(this.gameObject, false);
		OkWindowExec.Create((bool res) => {
			result(FriendManager.Result.Close);
			DestroyImmediate( this.gameObject);
		},title,message);

		// The local friend data is cleared only when DelFriend succeeded, and it is called after the
		// result window opens, not after it closes.
		if (a_res == ServerApiResult.GAMEAPIRESULT_OK)
		{
			GameSystem.inst.friendDatas.DeleteFriend (m_playerNo);
		}
	}

	/// <summary>
	/// OnChildClick
	/// </summary>
	/// <param name="component"></param>
	public override void OnChildClick(GameObject component)
	{
		// Clicks are handled in a coroutine so sub-flows can wait on dialogs.
		StartCoroutine(OnClickTask(component));
	}

	private IEnumerator OnClickTask(GameObject component)
	{
		// Buttons are matched by GameObject name, so each button in the prefab needs a distinct
		// name.
		string name = component.name;

		if (name == BackButtonLabel.transform.parent.name)
		{
			// Back reports Back rather than Close, letting the caller tell a plain return from a
			// finished action.
			result(FriendManager.Result.Back);
			DestroyImmediate(this.gameObject);
			yield break;
		}

		if(name == ApplyButtonObj.name)
		{
			yield return ApplyExec();
			yield break;
		}

		if (name == RemoveButtonObj.name)
		{
			// The panel hides during the yes/no confirmation; on yes it is shown with its children
			// hidden while FriendRemoveExec runs.
			CommonUtilBase.SetActiveRecursively(this.gameObject, false);

			YesNoExec.Create(
				(res) =>
				{
					CommonUtilBase.SetActiveRecursively(this.gameObject, true);
					if (res)
					{
						CommonUtilBase.SetChildActiveRecursively(this.gameObject, false);
						StartCoroutine(FriendRemoveExec());
					}
					else
					{
						SetWindow();
					}
				},
				StringTable.GetStringTable(StringTable.TableData.ST_CONFIRM),
				string.Format(StringTable.GetStringTable(StringTable.TableData.ST_FRD_REMOVE_CONFIRM), m_name)
			);
			yield break;
		}

		if (name == AchieveButtonObj.name)
		{
			CommonUtilBase.SetActiveRecursively(this.gameObject, false);
			// The achievements menu hides the HUD; it is put back as it was when the menu closes.
			bool hud = UIManager.MainUIVisible;
			AchievementOpcCategoryMenu.Create((res) => {
				UIManager.MainUIVisible = hud;
				CommonUtilBase.SetActiveRecursively(this.gameObject, true);
				SetWindow();
			},m_playerNo);
			yield break;
		}

		if (name == MyRoomButtonSprite.name)
		{
			bool isEnter = false;
			// Unlike the other buttons, the panel is not hidden here and is not closed afterwards.
			YesNoExec yNExec = YesNoExec.Create(
								(res) => {
									isEnter = res;
								}
								, StringTable.GetStringTable(StringTable.TableData.ST_MYROOM)
								, StringTable.GetStringTable(StringTable.TableData.ST_MYROOM_YES_NO_MESSAGE)
								);
			// Loops until the dialog object is destroyed, using Unity's destroyed-object check on
			// the reference.
			while (yNExec)
			{
				yield return null;
			}

			if (isEnter)
			{
				// Loads the target's room info first; the map change to that room runs in its
				// completion callback.
				yield return MyRoomEdit.MyRoomEditManager.GetInstance().SetRoomInfo(() => 
				{
					CommonApi.MapChangeCharactorRoom(m_playerNo);
				},m_playerNo, false);
			}

			yield break;
		}

		if (name == LeagueResultButtonObj.name)
		{
			// The league result window gets the player number and name; on close the panel and its
			// layout are restored.
			CommonUtilBase.SetActiveRecursively(this.gameObject, false);

			LeagueResultWindow.Create(
								() => {
									CommonUtilBase.SetActiveRecursively(this.gameObject, true);
									SetWindow();
								}, 
								m_playerNo, 
								m_name);

			yield break;
		}

		// Matched by a fixed name because this button has no serialized reference.
		if (name == "NameChangeHistoryButton")
		{
			CommonUtilBase.SetActiveRecursively(this.gameObject, false);

			NameChangeHistory.StartTask(
								() => {
									CommonUtilBase.SetActiveRecursively(this.gameObject, true);
									SetWindow();
								},
								m_playerNo);

			yield break;
		}
	}

	/// <summary>
	/// マイルームボタン制御
	/// </summary>
	/// <param name="flag">マイルーム行けるかどうか</param>
	private void ChangeMyRoomButtonColor(bool flag)
	{
		// true: white caption and sprite, collider on; false: the gray caption text, gray colors,
		// collider off so it cannot be clicked.
		if (flag)
		{
			MyRoomButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_MYROOM);
			MyRoomButtonLabel.color = Color.white;
			MyRoomButtonSprite.color = Color.white;
			MyRoomButtonSprite.transform.parent.GetComponent<Collider>().enabled = true;
		}
		else
		{
			MyRoomButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_MYROOM_GRAY);
			MyRoomButtonLabel.color = Color.gray;
			MyRoomButtonSprite.color = Color.gray;
			MyRoomButtonSprite.transform.parent.GetComponent<Collider>().enabled = false;
		}
	}

	/// <summary>
	/// マイルームに入れるかどうか
	/// </summary>
	/// <param name="playerNo">プレイヤーナンバー</param>
	private IEnumerator MyRoomButtonCheck(int playerNo)
	{
		// The connect counter is raised before the request and lowered in the callback.
		ConnectCounter.GetInstance().PlusCount();
		yield return CommonApi.GetMyRoomBaseInfo((result, my_room_base_info) =>
		{
			ConnectCounter.GetInstance().MinusCount();
			// Capacity above zero is the only condition for enabling the button.
			ChangeMyRoomButtonColor(my_room_base_info.Capacity > 0);
		}, playerNo);
	}

	/// <summary>
	/// バックキー
	/// </summary>
	public override void OnBackKey()
	{
		// Same outcome as the back button: report Back and destroy the panel.
		result(FriendManager.Result.Back);
		DestroyImmediate(this.gameObject);
	}

	/// <summary>
	/// フォーカス関連の設定 
	/// </summary>
	private void SetFocus()
	{
		// Built from GetFocusObjList after SetWindow, so the focus targets are laid out for the
		// current kind.
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, this.gameObject);

		// C押下時の挙動を設定。
		m_FocusCom.onCancelKeyAction = () =>
		{
			// The cancel key only moves focus to the back button; a second action is needed to
			// leave.
			m_FocusCom.SelectObject(BackButtonLabel.transform.parent.gameObject);
		};
	}

	/// <summary>
	/// フォーカス対象オブジェクトのリストを取得。
	/// </summary>
	/// <returns>フォーカス対象オブジェクトのリスト</returns>
	private List<GameObject> GetFocusObjList()
	{
		// Always adds the same six objects whatever the kind; SetWindow decides which of them are
		// active.
		var focusObjList = new List<GameObject>();

		focusObjList.Add(ApplyButtonObj);
		focusObjList.Add(RemoveButtonObj);
		focusObjList.Add(LeagueResultButtonObj);
		focusObjList.Add(AchieveButtonObj);

		// The my-room and back targets are the buttons' parent objects, not their labels.
		focusObjList.Add(MyRoomButtonLabel.transform.parent.gameObject);
		focusObjList.Add(BackButtonLabel.transform.parent.gameObject);
		return focusObjList;
	}
}
