/*
 * Shows the player's party in two modes, a member list and a recruitment form, and runs the leave,
 * invite, recruit and help flows from there. Awake sets the localized texts, builds a fixed pool
 * of member bars once, links child controls to this panel and builds the focus list. Start then
 * fetches the player's status, seeds the count and fighting-power inputs, and calls DispExec.
 * DispExec refreshes members from the server and then shows the section picked by m_MenuMode. Each
 * sub-window hides this panel until its callback reactivates it or closes the whole party menu.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PartyInfoWindow : UiPanelControl
{
	[SerializeField]
	private UILabel m_TitleLabel = null;

	[SerializeField]
	private UILabel m_MemberButtonLabel;
	[SerializeField]
	private UILabel m_RecruitButtonLabel;
	[SerializeField]
	private UILabel m_CloseButtonLabel;
	[SerializeField]
	private UISlicedSprite m_MemberButtonBack;
	[SerializeField]
	private UISlicedSprite m_RecruitButtonBack;
	[SerializeField]
	private GameObject m_RecruitButtonObj;
	[SerializeField]
	private Collider recruitButtonCollider;

	[SerializeField]
	private GameObject m_helpBookButton;

	/// <summary>
	/// Found once in SetHelpBookElement from the party menu's content-invite entry; while it stays
	/// null, ClickHelpBookButton does nothing.
	/// </summary>
	private HelpBookElement m_helpBookElement;

	[SerializeField]
	private GameObject m_MemberListObject;
	[SerializeField]
	private UILabel m_SecedeButtonLabel;
	[SerializeField]
	private GameObject m_SecedeButtonObj;
	[SerializeField]
	private UIGrid m_Grid;
	[SerializeField]
	private BoxCollider m_Collider;
	[SerializeField]
	private GameObject m_PartyBonusButton;
	[SerializeField]
	private UILabel m_PartyBonusButtonLabel;

	private PartyMemberInfo[] m_MemberInfos;	//	現在のパーティメンバー情報
	/// <summary>
	/// Pool of PARTY_MEMBER_MAX bars created once by CreateBar; PartyInfoUpdate only toggles and
	/// refills these bars and never recreates them.
	/// </summary>
	private PartyMemberInfoBar[] m_MemberInfoArray;
	private GameObject m_BarPrefab;

	[SerializeField]
	private GameObject m_PartyRecruitObject;
	[SerializeField]
	private UILabel m_CommentTextLabel;
	[SerializeField]
	private UILabel m_CountTextLabel;
	[SerializeField]
	private UILabel m_PasswordTextLabel;
	[SerializeField]
	private UILabel m_RecruitEnterButtonLabel;
	[SerializeField]
	private InputCheck m_CommentInput;
	[SerializeField]
	private InputCheck m_PasswordInput;
	[SerializeField]
	private CountInput m_CountInput;
	[SerializeField]
	private UISprite m_CommentInputBack;
	[SerializeField]
	private UISprite m_CountInputBack;
	[SerializeField]
	private UISprite m_PasswordInputBack;
	[SerializeField]
	private UISprite m_RecruitEnterButtonBack;
	[SerializeField]
	private GameObject m_RecruitEnterButtonObj;
	[SerializeField]
	private GameObject m_UpButtonObj;
	[SerializeField]
	private GameObject m_DownButtonObj;
	[SerializeField]
	private BoxCollider m_CountInputColl;
	[SerializeField]
	private UILabel m_InspectionLabel;
	[SerializeField]
	private InputCheck m_minInspectionInput;
	[SerializeField]
	private InputCheck m_maxInspectionInput;
	[SerializeField]
	private UISprite m_minInspectionBack;
	[SerializeField]
	private UISprite m_maxInspectionBack;

	/// <summary>
	/// m_minInspection and m_maxInspection are the parse bounds given to CommonUtilBase.StringToInt
	/// in OnChildSubmit; the ...Value fields hold the range currently chosen and sent to
	/// PartyJoinCheckWindow.
	/// </summary>
	private int m_minInspection;
	private int m_maxInspection;
	private int m_minInspectionValue;
	private int m_maxInspectionValue;

	enum MenuMode
	{
		Member,		//	パーティメンバー一覧
		Recruit	//	パーティ募集
	}
	/// <summary>
	/// Chooses the section DispExec shows; only the two tab buttons in OnClickTask change it.
	/// </summary>
	MenuMode m_MenuMode = MenuMode.Member;

	/// <summary>
	/// Input backgrounds use the first sprite while editable and the second while a running
	/// recruitment locks the form.
	/// </summary>
	readonly string SELECT_SPRITE = "TA_btn_sentaku";
	readonly string NON_SELECT_SPRITE = "TA_waku_01";

	/// <summary>
	/// SELECT_COLOR tints the active tab; OFF_BUTTON_COLOR greys the recruit tab and its label for
	/// non-leaders.
	/// </summary>
	readonly Color32 SELECT_COLOR = new Color32(153, 255, 51, 255);
	readonly Color32 OFF_BUTTON_COLOR = new Color32(121, 121, 121, 255);

	/// <summary>
	/// Passed by name to PartyMemberInfoBar.SetInfo with this panel's GameObject: occupied slots
	/// get SelectExec, empty slots NullSelectExec.
	/// </summary>
	readonly string SELECT_METHOD_NAME = "SelectExec";
	readonly string NULL_SELECT_METHOD_NAME = "NullSelectExec";

	/// <summary>
	/// Level range sent with a new recruitment; Start replaces the maximum, and a running
	/// recruitment overwrites both with its stored range.
	/// </summary>
	private int m_LimitLevelMin = 1;
	private int m_LimitLevelMax = 100;

	private PartyManager m_PartyManager;

	/// <summary>
	/// Cached once in Awake and compared with leaderCharaNo to decide leader-only behaviour.
	/// </summary>
	private int m_MyPlayerNo;

	private UIFocusableComponent m_FocusCom;

	/// <summary>
	/// CreateBar must run before SetFocus: GetFocusObjList reads every bar's gameObject, and the
	/// array slots are still null until CreateBar fills them.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		m_PartyManager = PartyManager.inst;

		m_BarPrefab = (GameObject)Resources.Load("PreFabs/common/bar_member");
		m_MemberInfoArray = new PartyMemberInfoBar[PartyManager.PARTY_MEMBER_MAX];

		m_MyPlayerNo = PlayerController.inst.fieldPlayer.playerNo;
		m_SecedeButtonObj.AddComponent<UiComponentControl>().panelControll = this;

		m_RecruitButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.Tag_Recruit);
		// The tab reads as a cancel action when a recruitment is already active.
		if(m_PartyManager.recruitFlag)	m_RecruitButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.Tag_CancelRecruit);

		m_MemberButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.Tag_PartyMember);
		m_CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.Tag_Close);

		m_PartyBonusButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.Tag_PartyBonusName);

		m_CommentTextLabel.text = StringTable.GetStringTable(StringTable.TableData.Tag_RecruitComment);
		m_CountTextLabel.text = StringTable.GetStringTable(StringTable.TableData.Tag_RecruitMemberCount);
		m_PasswordTextLabel.text = StringTable.GetStringTable(StringTable.TableData.Tag_Password);

		m_CommentInput.m_placeholderText = StringTable.GetStringTable(StringTable.TableData.Tag_PartyRecruitCommentInputGuide);
		m_PasswordInput.m_placeholderText = StringTable.GetStringTable(StringTable.TableData.Tag_PartyRecruitPasswordInputGuide);

		m_SecedeButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.Tag_Secede);
		m_InspectionLabel.text = StringTable.GetStringTable(StringTable.TableData.Tag_FightingPower);

		CreateBar();

		m_CountInput.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_RecruitEnterButtonObj.AddComponent<UiComponentControl>().panelControll = this;
		m_minInspectionInput.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_maxInspectionInput.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		// Sized to the whole UI root so that, when enabled, it covers the full screen.
		m_Collider.size = new Vector3(GameSystemBase.UIRootWidth, GameSystemBase.UIRootHeight, 0f);
		m_PartyBonusButton.AddComponent<UiComponentControl>().panelControll = this;

		SetHelpBookElement();

		SetFocus();
	}

	/// <summary>
	/// Unity runs this as a coroutine. The count input allows every slot but the player's own: with
	/// a maximum of 4 the range is 1 to 3, starting at 3.
	/// </summary>
	private IEnumerator Start()
	{
		int memberCount = PartyManager.PARTY_MEMBER_MAX - 1;
		m_CountInput.MinCnt = 1;
		m_CountInput.MaxCnt = memberCount;
		m_CountInput.NowCnt = memberCount;

		m_LimitLevelMax = ReincarnationUtilBase.GetMaxLevelFromReinCountMax();

		//	自身のキャラ情報を取得
		yield return NetManager.inst.ExchangePacket<ChrStatResponsePacket>(
			(ChrStatResponsePacket obj) =>
			{
				PlayerController.inst.playerStatus.UpdateStatus(obj);
			},
			new ChrStatRequestPacket()
		);

		// Values of 1000 and above are rounded to a whole thousand before the 10% margin; smaller
		// values are used as they are, e.g. 850 gives a maximum of 935.
		int inspection = PlayerController.inst.playerStatus.Inspection;
		if (inspection >= 1000)
		{
			inspection = CalcInspection(PlayerController.inst.playerStatus.Inspection);
		}

		m_minInspectionValue = 1;
		m_minInspection = 1;
		m_minInspectionInput.text = m_minInspectionValue.ToString();

		// Example: a status of 12,345 rounds to 12,000, so the maximum becomes 13,200.
		m_maxInspectionValue = Mathf.RoundToInt(inspection * 1.1f);
		m_maxInspection = m_maxInspectionValue;
		m_maxInspectionInput.text = m_maxInspectionValue.ToString();

		yield return DispExec();
	}

	/// <summary>
	/// PartyInfoUpdate is awaited first so m_MemberInfos is current before PartyRecruitUpdate reads
	/// its length.
	/// </summary>
	public IEnumerator DispExec()
	{
		m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.Tag_PartyListTitle);

		yield return PartyInfoUpdate();

		switch (m_MenuMode)
		{
		case MenuMode.Member:
			m_MemberListObject.SetActive(true);
			m_PartyRecruitObject.SetActive(false);
			m_MemberButtonBack.color = SELECT_COLOR;

			// Only the leader's recruit tab is reset to white, so the grey set in PartyInfoUpdate
			// for other players stays.
			if(m_PartyManager.leaderCharaNo == m_MyPlayerNo)
				m_RecruitButtonBack.color = Color.white;
			break;
		case MenuMode.Recruit:
			m_MemberListObject.SetActive(false);
			m_PartyRecruitObject.SetActive(true);
			m_MemberButtonBack.color = Color.white;
			m_RecruitButtonBack.color = SELECT_COLOR;

			yield return PartyRecruitUpdate();

			break;
		}
	}

	// 最新メンバー情報をサーバーから取得
	private IEnumerator PartyInfoUpdate()
	{
		CommonUtilBase.CreateConnectDialog();
		m_Collider.enabled = false;

		//	メンバー情報一覧取得(サーバー)
		yield return CommonApi.GetPartyMemberListStart((PartyMemberInfo[] infos , PartyMemberInfo leader, bool isArea) =>
			{
				m_MemberInfos = infos;

				//	情報を一時保存
				m_PartyManager.SetPartyInfo(infos, leader , isArea);

				m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.Tag_PartyListTitle);
			}
		, true);

		// The label choice matches SecedeExec's isAlone test: more than one member leaves the
		// group, a lone member dissolves the party.
		if (m_MemberInfos.Length > 1 )
		{
			m_SecedeButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.Tag_Secede);
		}
		else
		{
			m_SecedeButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.Tag_PartySecede);
		}

		// Number of bar slots to show. Below the maximum a normal server adds one empty slot for
		// inviting while a WvW server adds none; e.g. maximum 4 with 2 members gives 3 on a normal
		// server and 2 on WvW. A full party shows every slot.
		int lessCount = 0;
		if (m_MemberInfos.Length < PartyManager.PARTY_MEMBER_MAX )
		{
			if (!GameConstants.IsWvWServer(ServerInfo.currentServerInfo.serverGroupNo))
			{
				lessCount = m_MemberInfos.Length + 1;
			}
			else
			{
				lessCount = m_MemberInfos.Length;
			}
		}
		else
		{
			lessCount = PartyManager.PARTY_MEMBER_MAX;
		}

		// Non-leaders cannot open the recruit tab; its collider is turned off and the tab and
		// label are greyed.
		if (m_PartyManager.leaderCharaNo != m_MyPlayerNo)
		{
			recruitButtonCollider.enabled = false;
			m_RecruitButtonBack.color = OFF_BUTTON_COLOR;
			m_RecruitButtonLabel.color = OFF_BUTTON_COLOR;
		}

		// Slots at or beyond lessCount are hidden; slots holding a member are filled and flagged
		// when that member's playerNo is the leader's; any remaining slot is hidden for an area
		// party and otherwise shown as an empty invite slot.
		for (int i = 0; i < m_MemberInfoArray.Length; ++i)
		{
			if (i >= lessCount)
			{
				m_MemberInfoArray[i].gameObject.SetActive(false);
				continue;
			}

			if (i < m_MemberInfos.Length)
			{
				m_MemberInfoArray[i].gameObject.SetActive(true);

				//	メンバー情報表示
				m_MemberInfoArray[i].SetInfo(this.gameObject , SELECT_METHOD_NAME, m_MemberInfos[i], m_PartyManager.leaderCharaNo == m_MemberInfos[i].playerNo);
			}
			else if (m_PartyManager.IsAreaParty)
			{
				m_MemberInfoArray[i].gameObject.SetActive(false);
			}
			else
			{
				m_MemberInfoArray[i].gameObject.SetActive(true);

				//	空きメンバー枠表示
				m_MemberInfoArray[i].SetInfo(this.gameObject , NULL_SELECT_METHOD_NAME, null, false);
			}
		}

		// Lays the grid out again after the bars' active states change.
		m_Grid.Reposition();

		CommonUtilBase.DeleteConnectDialog();

		// Refreshes the focus targets after the bars change.
		m_FocusCom.SetParts(GetFocusObjList(), true);
	}

	/// <summary>
	/// Bars are created under the grid and start inactive; PartyInfoUpdate decides which are shown.
	/// </summary>
	private void CreateBar()
	{
		for (int i = 0; i < PartyManager.PARTY_MEMBER_MAX; ++i)
		{
			PartyMemberInfoBar memberBar;
			memberBar = CommonApiBase.CreatePreUI(m_BarPrefab, m_Grid.transform).GetComponent<PartyMemberInfoBar>();
			memberBar.gameObject.SetActive(false);
			m_MemberInfoArray[i] = memberBar;
		}

		m_Grid.Reposition();
	}

	/// <summary>
	/// Mathf.Round sends exact halves to the even integer, so 12,500 becomes 12,000 while 13,500
	/// becomes 14,000.
	/// </summary>
	private int CalcInspection(int inspection)
	{
		float err = Mathf.Round(inspection / 1000.0f);
		return Mathf.RoundToInt(err * 1000);
	}

	/// <summary>
	/// Hides the help button when the party menu has no content-invite entry or it is disabled; the
	/// help book is looked up only while the field is still null.
	/// </summary>
	private void SetHelpBookElement()
	{
		var contentInviteElement = GlobalResources.GLOBAL_RESOURCES.contentInviteData.Find(UiWindowNameEnum.PartyMenuWindow);
		if (contentInviteElement == null || contentInviteElement.Value.isEnable == false)
		{
			m_helpBookButton.SetActive(false);

			return;
		}

		if (this.m_helpBookElement == null)
		{
			var contentInviteElementHelp = contentInviteElement.Value;

			this.m_helpBookElement = GlobalResources.GLOBAL_RESOURCES.helpBookData.find(contentInviteElementHelp.help_book_id);
		}
	}

	/// <summary>
	/// Opens the member window as leader or member depending on whether this player leads. The
	/// panel is hidden meanwhile; on a true result the list is refetched through
	/// CommonUtilBase.StartCoroutine, and not this component's own StartCoroutine, because this
	/// GameObject is still inactive at that moment.
	/// </summary>
	void SelectExec(PartyMemberInfo MemberInfo)
	{
		PartyMemberSelectWindow memberSelectWindow;

		PartyMemberSelectWindow.SelectKind select_kind;

		if(m_PartyManager.leaderCharaNo == m_MyPlayerNo)
		{
			select_kind = PartyMemberSelectWindow.SelectKind.Leader;
		}
		else
		{
			select_kind = PartyMemberSelectWindow.SelectKind.Member;
		}

		m_Collider.enabled = true;
		memberSelectWindow = PartyMemberSelectWindow.Create((bool res)=>
		{
			if(res)
			{
				CommonUtilBase.StartCoroutine(PartyInfoUpdate());
			}
			gameObject.SetActive(true);
			m_Collider.enabled = false;
		}, select_kind);
		memberSelectWindow.SetInfo(MemberInfo.playerNo, MemberInfo.name, gameObject);
		gameObject.SetActive(false);
	}

	/// <summary>
	/// An empty slot opens the invite window with the current members. A true result reactivates
	/// the panel before starting DispExec, since a coroutine cannot start on an inactive object;
	/// false closes the whole party menu.
	/// </summary>
	void NullSelectExec()
	{
		PartyInviteWindow.Create ((bool res)=>
		{
			if(res)
			{
				gameObject.SetActive(true);
				StartCoroutine(DispExec());
			}
			else
			{
				//null選択によるウィンドウ削除はメニューを閉じる。
				PartyWindowManager.m_inst.PartyInfoAllDelete();
			}
		},m_MemberInfos);

		gameObject.SetActive(false);
	}

	/// <summary>
	/// Asks to dissolve when alone or to leave otherwise; declining turns the screen collider off
	/// and stops.
	/// </summary>
	private IEnumerator SecedeExec()
	{
		m_Collider.enabled = true;

		bool yes_noFlag = false;
		bool isAlone = m_MemberInfos.Length <= 1;

		if( isAlone )
		{
			yield return GuildManager.CreateYesNoWindowTask( (bool res)=>{ yes_noFlag = res; },
				StringTable.GetStringTable(StringTable.TableData.Tag_PartyDissolve),
				StringTable.GetStringTable(StringTable.TableData.Tag_PartySecedeMes));
		}
		else
		{
			yield return GuildManager.CreateYesNoWindowTask( (bool res)=>{ yes_noFlag = res; },
				StringTable.GetStringTable(StringTable.TableData.Tag_GroupSecede),
				StringTable.GetStringTable(StringTable.TableData.Tag_GroupSecedeMes1)+ StringTable.GetStringTable(StringTable.TableData.Tag_GroupSecedeMes2) +StringTable.GetStringTable(StringTable.TableData.Tag_GroupSecedeMes3));
		}

		if (yes_noFlag == false)
		{
			m_Collider.enabled = false;
			yield break;
		}

		// Inside a quest map where rescue is not allowed and more than one player takes part,
		// leaving goes through QuestMapPartySecede instead.
		if( QuestMapController.instance != null && QuestMapController.instance.IsRescueable == false && QuestMapController.instance.ParticipantNum > 1 )
		{
			yield return CommonUtilBase.StartCoroutine( QuestMapPartySecede() );
			yield break;
		}

		// Any recruitment this player has posted is cancelled before leaving.
		if(PartyManager.inst.myPartyAcceptInfo.HasValue)
		{
			PartyManager.inst.CancelRecruit(PartyManager.inst.myPartyAcceptInfo.Value);
		}

		yield return m_PartyManager.PartySecede();

		if( isAlone )
		{
			yield return GuildManager.CreateOkWindowTask(
				StringTable.GetStringTable(StringTable.TableData.Tag_PartyDissolve),
				StringTable.GetStringTable(StringTable.TableData.Tag_PartyDissolveMes));
		}
		else
		{
			yield return GuildManager.CreateOkWindowTask(
				StringTable.GetStringTable(StringTable.TableData.Tag_PartyLeave),
				StringTable.GetStringTable(StringTable.TableData.Tag_PartyLeaveMes));
		}

		// After the result dialog, the whole party menu is closed.
		PartyWindowManager.m_inst.PartyInfoAllDelete();
	}

	void ClickHelpBookButton()
	{
		if( m_helpBookElement == null )
		{
			return;
		}

		// The panel stays hidden until the help window's callback reactivates it.
		gameObject.SetActive(false);

		HelpContentExec.Create(
			( bool res ) =>
			{
				gameObject.SetActive(true);
			},
			m_helpBookElement
		);
	}

	/// <summary>
	/// Drops a stale recruit flag when no accepted recruitment info is stored, so the two branches
	/// below always agree with PartyManager.
	/// </summary>
	private IEnumerator PartyRecruitUpdate()
	{
		if (m_PartyManager.recruitFlag)
		{
			if (!m_PartyManager.myPartyAcceptInfo.HasValue)
			{
				m_PartyManager.recruitFlag = false;
			}
		}

		m_CountInput.MinCnt = 1;

		// While recruiting, every input is locked and refilled from the stored recruitment; the
		// enter button stays clickable and reads as cancel.
		if (m_PartyManager.recruitFlag)
		{
			//募集状態の場合は編集できなくする
			m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.Tag_PartyRecruiting);
			m_RecruitEnterButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.Tag_PartyRecruitCancel);

			m_CommentInput.gameObject.GetComponent<Collider>().enabled = false;
			m_PasswordInput.gameObject.GetComponent<Collider>().enabled = false;
			m_CountInputColl.enabled = false;
			m_minInspectionInput.gameObject.GetComponent<Collider>().enabled = false;
			m_maxInspectionInput.gameObject.GetComponent<Collider>().enabled = false;

			m_CommentInputBack.spriteName = NON_SELECT_SPRITE;
			m_CountInputBack.spriteName = NON_SELECT_SPRITE;
			m_PasswordInputBack.spriteName = NON_SELECT_SPRITE;
			m_minInspectionBack.spriteName = NON_SELECT_SPRITE;
			m_maxInspectionBack.spriteName = NON_SELECT_SPRITE;

			m_UpButtonObj.SetActive(false);
			m_DownButtonObj.SetActive(false);

			m_RecruitEnterButtonBack.color = Color.white;
			m_RecruitEnterButtonLabel.color = Color.white;
			m_RecruitEnterButtonObj.GetComponent<Collider>().enabled = true;

			//募集中状態
			var res = m_PartyManager.myPartyAcceptInfo.Value;

			//	現在の募集数
			m_CountInput.NowCnt = res.amount;

			m_LimitLevelMin = res.minLv;
			m_LimitLevelMax = res.maxLv;

			m_minInspectionValue = res.min_fighting_power;
			m_minInspectionInput.text = m_minInspectionValue.ToString();
			m_maxInspectionValue = res.max_fighting_power;
			m_maxInspectionInput.text = m_maxInspectionValue.ToString();

			//	入室用パスワード
			m_PasswordInput.text = res.password;

			m_CommentInput.text = res.comment;
		}
		else
		{
			m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.Tag_PartyRecruit);
			m_RecruitEnterButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.Tag_PartyRecruitEnter);

			// New recruitments can only ask for the free slots: maximum 4 with 3 members gives 1.
			// A full party gives 0, which disables and greys the enter button below.
			m_CountInput.MaxCnt = PartyManager.PARTY_MEMBER_MAX - m_MemberInfos.Length;
			m_CountInput.NowCnt = m_CountInput.MaxCnt;

			// The comment is reset to the default party text each time the form is opened while
			// not recruiting.
			m_CommentInput.defaultText = string.Empty;
			m_CommentInput.text = StringTable.GetStringTable(StringTable.TableData.Tag_Party);

			m_CommentInput.gameObject.GetComponent<Collider>().enabled = true;
			m_PasswordInput.gameObject.GetComponent<Collider>().enabled = true;

			//	パーティ編集ボタン表示有無
			m_RecruitEnterButtonObj.GetComponent<Collider>().enabled = m_CountInput.MaxCnt > 0;

			m_CountInputColl.enabled = true;
			m_minInspectionInput.gameObject.GetComponent<Collider>().enabled = true;
			m_maxInspectionInput.gameObject.GetComponent<Collider>().enabled = true;

			m_RecruitEnterButtonBack.color = m_CountInput.MaxCnt > 0 ? Color.white : Color.gray;
			m_RecruitEnterButtonLabel.color = m_CountInput.MaxCnt > 0 ? Color.white : Color.gray;

			m_CommentInputBack.spriteName = SELECT_SPRITE;
			m_CountInputBack.spriteName = SELECT_SPRITE;
			m_PasswordInputBack.spriteName = SELECT_SPRITE;
			m_minInspectionBack.spriteName = SELECT_SPRITE;
			m_maxInspectionBack.spriteName = SELECT_SPRITE;

			m_UpButtonObj.SetActive(true);
			m_DownButtonObj.SetActive(true);
		}

		yield break;
	}

	public override void OnChildClick(GameObject component)
	{
		// コレルーチンの中でコライダーを操作しているのでここでは操作を控える
		StartCoroutine(OnClickTask(component));
	}

	/// <summary>
	/// Dispatches on the clicked object's name, so these strings must match the object names in the
	/// scene.
	/// </summary>
	IEnumerator OnClickTask(GameObject component)
	{
		string buttonName = component.name;

		switch (buttonName)
		{
		case "btn_MemberList":
			m_MenuMode = MenuMode.Member;
			yield return DispExec();
			break;
		case "btn_Recruit":
			m_MenuMode = MenuMode.Recruit;
			yield return DispExec();
			break;
		case "SecedeButton":
			yield return SecedeExec();
			break;
		case "HelpBook":
			ClickHelpBookButton();
			break;
		case "PartyBonus":
			ClickPartyBonusButton();
			break;
		case "btn_Close":
			PartyWindowManager.m_inst.PartyInfoAllDelete();
			break;
		case "RecruitButton":
			// Cancels the running recruitment, confirms it, then refreshes members and the form so
			// the inputs unlock.
			if(m_PartyManager.recruitFlag)
			{
				m_PartyManager.CancelRecruit(m_PartyManager.myPartyAcceptInfo.Value);

				yield return GuildManager.CreateOkWindowTask(
					StringTable.GetStringTable(StringTable.TableData.Tag_CancelRecruitComplete),
					StringTable.GetStringTable(StringTable.TableData.Tag_CancelRecruitCompleteMes));

				m_RecruitButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.Tag_Recruit);

				yield return PartyInfoUpdate();
				yield return PartyRecruitUpdate();
			}
			else
			{
				// The comment is passed through the NG-word filter and then invalid-character
				// replacement before being sent.
				string input_text = GlobalResources.GLOBAL_RESOURCES.wordNGChatData.changeString(m_CommentInput.text);
				input_text = CommonUtilBase.ReplaceInvalidChars(input_text);

				// The reincarnation range is always 0 up to the maximum count; the panel stays
				// hidden until the check window's result reactivates it (true) or closes the party
				// menu (false).
				PartyJoinCheckWindow.Create(
					(bool res) =>
					{
						if (res)
						{
							gameObject.SetActive(true);
							StartCoroutine(DispExec());
						}
						else
						{
							PartyWindowManager.m_inst.PartyInfoAllDelete();
						}
					},
					input_text,
					m_CountInput.NowCnt,
					m_LimitLevelMin,
					m_LimitLevelMax,
					0,
					ReincarnationUtilBase.GetReincarnationCountMax(),
					m_PasswordInput.text,
					m_minInspectionValue,
					m_maxInspectionValue
				);

				gameObject.SetActive(false);
			}
			break;

		}
	}

	/// <summary>
	/// Parses typed fighting power within the bounds given to StringToInt, then keeps the range
	/// ordered: a minimum above the maximum is lowered to it, a maximum below the minimum is raised
	/// to it, e.g. max 500 with min 800 becomes 800.
	/// </summary>
	public override void OnChildSubmit(GameObject component)
	{
		switch(component.name)
		{
		case "Inspection_Min":
			m_minInspectionValue = CommonUtilBase.StringToInt(m_minInspection, PlayerController.inst.playerStatus.Inspection, m_minInspectionInput.text);
			if(m_minInspectionValue > m_maxInspectionValue) m_minInspectionValue = m_maxInspectionValue;

			m_minInspectionInput.text = m_minInspectionValue.ToString();
			break;
		case "Inspection_Max":
			m_maxInspectionValue = CommonUtilBase.StringToInt(m_minInspection, m_maxInspection, m_maxInspectionInput.text);
			if(m_maxInspectionValue < m_minInspectionValue) m_maxInspectionValue = m_minInspectionValue;

			m_maxInspectionInput.text = m_maxInspectionValue.ToString();
			break;
		}
	}

	/// <summary>
	/// Ignored while an overlay panel exists, so the back key only closes that first.
	/// </summary>
	public override void OnBackKey()
	{
		if(OverlayUiPanelControl.isExist == true) return;

		PartyWindowManager.m_inst.PartyInfoAllDelete();
	}

	/// <summary>
	/// The panel stays hidden until the status effect window's callback reactivates it.
	/// </summary>
	private void ClickPartyBonusButton()
	{
		gameObject.SetActive(false);

		var window = MyPageStatusEffectWindow.Create(
			(res) =>
			{
				gameObject.SetActive(true);
			}
		);
	}

	/// <summary>
	/// The cancel key moves focus to the close button instead of closing anything.
	/// </summary>
	private void SetFocus()
	{
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, gameObject);
		m_FocusCom.onCancelKeyAction = () =>
		{
			m_FocusCom.SelectObject(m_CloseButtonLabel.transform.parent.gameObject, false);
		};
	}

	/// <summary>
	/// Includes every pooled bar, hidden or not, plus the controls of both sections.
	/// </summary>
	private List<GameObject> GetFocusObjList()
	{
		var ret = new List<GameObject>();

		ret.Add(m_MemberButtonLabel.transform.parent.gameObject);
		ret.Add(m_RecruitButtonLabel.transform.parent.gameObject);
		ret.Add(m_CloseButtonLabel.transform.parent.gameObject);
		ret.Add(m_PartyBonusButton);

		if(m_MemberInfoArray != null)
		{
			var bars = m_MemberInfoArray;
			for(int i = 0; i < bars.Length; ++i)
			{
				PartyMemberInfoBar bar = bars[i];
				ret.Add(bar.gameObject);
			}
		}

		ret.Add(m_SecedeButtonObj);
		ret.Add(m_CommentInput.gameObject);
		ret.Add(m_CountInput.InputObj);
		ret.Add(m_CountInput.UpArrowObj);
		ret.Add(m_CountInput.DownArrowObj);
		ret.Add(m_minInspectionInput.gameObject);
		ret.Add(m_maxInspectionInput.gameObject);
		ret.Add(m_PasswordInput.gameObject);

		ret.Add(m_RecruitEnterButtonObj);

		return ret;
	}

	/// <summary>
	/// Polls each frame until the yes/no window is destroyed, since a destroyed Unity object tests
	/// as false.
	/// </summary>
	private IEnumerator QuestMapPartySecede()
	{
		bool yesno = false;

		YesNoExec yesNoExec = YesNoExec.Create( new System.Action<bool>((bool res)=>{ yesno = res; }),
			StringTable.GetStringTable(StringTable.TableData.Tag_PartyLeave),
			StringTable.GetStringTable(StringTable.TableData.Tag_DungeonSecede));

		while (yesNoExec)
		{
			yield return null;
		}

		// Declining turns the screen collider off and leaves the party unchanged.
		if (yesno == false)
		{
			m_Collider.enabled = false;
			yield break;
		}

		if(PartyManager.inst.myPartyAcceptInfo.HasValue)
		{
			PartyManager.inst.CancelRecruit(PartyManager.inst.myPartyAcceptInfo.Value);
		}

		yield return m_PartyManager.PartySecede();

		// The return to the entrance runs through CommonUtilBase, because this panel is deleted on
		// the next line.
		CommonUtilBase.StartCoroutine( QuestMapController.instance.CheckReturnEntrance() );

		PartyWindowManager.m_inst.PartyInfoAllDelete();
		UIManager.MainUIVisible = false;
	}
}
