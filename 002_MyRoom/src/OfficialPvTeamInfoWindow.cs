/*
 * Shows an official PvP team's information in one of three tabs (team status, member list, recruit
 * applications), with only one tab visible at a time. Create instantiates the UI and Init stores
 * the callback, team data and event element; Awake sets the fixed texts and keyboard focus; Start
 * then opens the Status tab. SetMode refreshes the chosen tab from the server. Each refresh also
 * sets what the shared search button does, through selectSearchMode. The window reports through
 * the result callback and destroys itself when closed, on the back key, or after a successful team
 * search.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OfficialPvTeamInfoWindow : UiPanelControl
{
	[SerializeField]
	private UILabel LeftTitleLabel;

	[SerializeField]
	private UILabel RightTitleLabel;

	[SerializeField]
	private UILabel StatusButtonLabel;

	[SerializeField]
	private UILabel MemberButtonLabel;

	[SerializeField]
	private UILabel RecruitButtonLabel;

	[SerializeField]
	private UILabel TeamSearchButtonLabel;

	[SerializeField]
	private UILabel CloseButtonLabel;

	[SerializeField]
	private UISlicedSprite StatusButtonBack;

	[SerializeField]
	private UISlicedSprite MemberButtonBack;

	[SerializeField]
	private UISlicedSprite RecruitButtonBack;

	[SerializeField]
	private GameObject TeamSearchButtonObj;

	[SerializeField]
	private GameObject StatusWindowObj;

	[SerializeField]
	private UILabel LeaderLabel;

	[SerializeField]
	private UILabel LeaderTextLabel;

	[SerializeField]
	private UILabel PointLabel;

	[SerializeField]
	private UILabel PointTextLabel;

	[SerializeField]
	private UILabel RankLabel;

	[SerializeField]
	private UILabel RankTextLabel;

	[SerializeField]
	private UILabel MemberLabel;

	[SerializeField]
	private UILabel MemberTextLabel;

	[SerializeField]
	private GameObject MemberWindowObj;

	[SerializeField]
	private UIGrid MemberGrid;

	[SerializeField]
	private GameObject RecruitWindowObj;

	[SerializeField]
	private UILabel ApplyTextLabel;

	[SerializeField]
	private UIGrid ReqruitGrid;

	[SerializeField]
	private UIDraggablePanel ReqruitDraggablePanel;

	/// <summary>
	/// Set from myTeamData.rec_flg == 1 each time the Recruit tab refreshes, and cleared when the
	/// automatic recruit toggle succeeds.
	/// </summary>
	private bool isRecruiting;

	/// <summary>
	/// Holds the bars of whichever tab was built last, in either grid. DeleteBar empties it before
	/// each rebuild, and GetFocusObjList reads it so the bars can take focus.
	/// </summary>
	private List<PlayerInfoBar> barList;

	private GameObject barPrefab;

	/// <summary>
	/// Recomputed in Start and UpdateTeamStatus by comparing leader_no with the local player's
	/// number. UpdateTeamMemberInfos reads the cached value without recomputing it.
	/// </summary>
	private bool isLeader;

	/// <summary>
	/// Replaced by TeamInfoUpdate only when the server returns a team, so a failed fetch keeps the
	/// previous data.
	/// </summary>
	private OfficialPvpTeamdata myTeamData;

	private OfficialPvElement PvInSessionEle;

	/// <summary>
	/// Rule row picked in Init from the tournament state; UpdateTeamStatus reads team_max_num from
	/// it for the member count.
	/// </summary>
	private OfficialPvRulesElement PvInSessionRuleEle;

	private OfficialPvMenuManager.OfficialPvState PvState;

	private UIFocusableComponent m_FocusCom;

	/// <summary>
	/// Invoked with OK after a successful team search and with Back on close or back key, each time
	/// just before the window destroys itself.
	/// </summary>
	private Action<GameConstants.WindowResult> result;

	/// <summary>
	/// Tab most recently requested. Popup callbacks pass it back to SetMode to reload whatever tab
	/// is showing.
	/// </summary>
	private Mode selectMode;

	/// <summary>
	/// Chooses which of four actions the shared search button runs in OnClickTask. The last tab
	/// refresh that ran decides its value.
	/// </summary>
	private SearchButtonMode selectSearchMode;

	/// <summary>
	/// Passed to each PlayerInfoBar as the name of the method to call on this object when a bar is
	/// picked. nameof keeps it matched to SelectExec.
	/// </summary>
	private readonly string SELECT_METHOD_NAME = nameof(SelectExec);

	/// <summary>
	/// Position and clip range written back to the recruit scroll panel before its list is rebuilt,
	/// so a new list starts unscrolled.
	/// </summary>
	private readonly Vector3 DEFAULT_PANEL_POS = new Vector3(445f, -15f, -1f);

	private readonly Vector4 DEFAULT_PANEL_CLIPRANGE = new Vector4(0f, 0f, 480f, 350f);

	/// <summary>
	/// Tint for the active tab's button background; the other tab backgrounds are set to white.
	/// </summary>
	private readonly Color32 BUTTON_SELECT_COLOR = new Color32(153, 255, 51, 255);

	/// <summary>
	/// Awake runs during CreateUi, before Init stores any data. Start runs later, so Init's fields
	/// are already set when Start reads them.
	/// </summary>
	public static OfficialPvTeamInfoWindow Create(Action<GameConstants.WindowResult> res, OfficialPvpTeamdata teamData, OfficialPvElement ele)
	{
		OfficialPvTeamInfoWindow component = CommonApiBase.CreateUi("window/EventRangeBattle/EventRangeBattleStatus", "menu_canvas").GetComponent<OfficialPvTeamInfoWindow>();
		component.Init(res, teamData, ele);
		return component;
	}

	private void Init(Action<GameConstants.WindowResult> res, OfficialPvpTeamdata teamData, OfficialPvElement ele)
	{
		result = res;
		myTeamData = teamData;
		PvInSessionEle = ele;
		// The state decides the rule. For example, FinalSelection uses finalselection_rule_no, and
		// any other state uses qualifying_rule_no.
		PvState = OfficialPvMenuManager.GetOfficialPvState(PvInSessionEle, true);
		int id = ((PvState != OfficialPvMenuManager.OfficialPvState.FinalSelection) ? PvInSessionEle.qualifying_rule_no : PvInSessionEle.finalselection_rule_no);
		PvInSessionRuleEle = GlobalResources.GLOBAL_RESOURCES.officialPvRuleData.find(id);
	}

	protected override void Awake()
	{
		base.Awake();
		barList = new List<PlayerInfoBar>();
		// The bar prefab is loaded once here, and every tab rebuild instantiates from it.
		barPrefab = (GameObject)Resources.Load(Module.gxn<string>(1349423168u));
		LeftTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.OPPev_Title_StatusLeft);
		RightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.OPPev_Title_StatusReft);
		StatusButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.OPPev_Btn_T_Status);
		MemberButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.OPPev_Btn_T_Member);
		RecruitButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.OPPev_Btn_T_Call);
		TeamSearchButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.OPPev_Btn_T_Search);
		CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_CLOSE);
		LeaderTextLabel.text = StringTable.GetStringTable(StringTable.TableData.OPPev_Title_T_0);
		PointTextLabel.text = StringTable.GetStringTable(StringTable.TableData.OPPev_Title_T_1);
		RankTextLabel.text = StringTable.GetStringTable(StringTable.TableData.OPPev_Title_T_2);
		MemberTextLabel.text = StringTable.GetStringTable(StringTable.TableData.OPPev_Btn_T_Member);
		ApplyTextLabel.text = StringTable.GetStringTable(StringTable.TableData.OPPev_Ment_App_List);
		// Must come after barList is created, because GetFocusObjList iterates it.
		SetFocus();
	}

	private IEnumerator Start()
	{
		// This dialog covers the whole startup. SetMode opens and removes its own dialog inside
		// it.
		CommonUtilBase.CreateConnectDialog();
		isLeader = myTeamData.leader_no == PlayerController.inst.fieldPlayer.playerNo;
		// Hides the recruit tab early; UpdateTeamStatus shows or hides it again once fresh team
		// data arrives.
		if (!isLeader || PvState == OfficialPvMenuManager.OfficialPvState.FinalSelection)
		{
			RecruitButtonBack.transform.parent.gameObject.SetActive(false);
		}
		yield return SetMode(Mode.Status);
		if (PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.Pvp || PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.TPvP)
		{
			yield return CommonApi.OPvPRecAppAns(delegate(OfficialPvPAppRecData data)
			{
				CommonUtilBase.DeleteConnectDialog();
				// A popup shows only when the name is non-empty and rec is non-zero. rec 1 uses
				// the Declin text, -1 and 2 share the Ng text, and any other value uses the Th
				// text.
				if (data.charName != string.Empty && data.rec != 0)
				{
					string title = StringTable.GetStringTable(StringTable.TableData.OPPev_Pop_App_T);
					string message = string.Empty;
					if (data.rec == 1)
					{
						message = string.Format(StringTable.GetStringTable(StringTable.TableData.OPPev_App_Pop_Ng_Declin), data.charName);
					}
					else if (data.rec == -1)
					{
						message = string.Format(StringTable.GetStringTable(StringTable.TableData.OPPev_App_Pop_Ng), data.charName);
					}
					else if (data.rec == 2)
					{
						message = string.Format(StringTable.GetStringTable(StringTable.TableData.OPPev_App_Pop_Ng), data.charName);
					}
					else
					{
						message = string.Format(StringTable.GetStringTable(StringTable.TableData.OPPev_App_Pop_Ng_Th), data.charName);
					}
					OkWindowExec.Create(delegate
					{
					}, title, message);
				}
			}, PvInSessionEle.tournament_no);
		}
		// Also removes the dialog for tournament types that skip the application check, where the
		// callback above never runs.
		CommonUtilBase.DeleteConnectDialog();
	}

	private IEnumerator SetMode(Mode mode)
	{
		CommonUtilBase.CreateConnectDialog();
		// Stored before the refresh starts, so popup callbacks fired during it reload this same
		// tab.
		selectMode = mode;
		switch (mode)
		{
		case Mode.Status:
			RightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.OPPev_Title_StatusReft);
			StatusWindowObj.SetActive(value: true);
			MemberWindowObj.SetActive(value: false);
			RecruitWindowObj.SetActive(value: false);
			StatusButtonBack.color = BUTTON_SELECT_COLOR;
			MemberButtonBack.color = Color.white;
			RecruitButtonBack.color = Color.white;
			// Each branch shows one panel, tints its tab, then waits for that tab's server refresh
			// while the connect dialog stays up.
			yield return UpdateTeamStatus();
			break;
		case Mode.Member:
			RightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.OPPev_Title_2);
			StatusWindowObj.SetActive(value: false);
			MemberWindowObj.SetActive(value: true);
			RecruitWindowObj.SetActive(value: false);
			StatusButtonBack.color = Color.white;
			MemberButtonBack.color = BUTTON_SELECT_COLOR;
			RecruitButtonBack.color = Color.white;
			yield return UpdateTeamMemberInfos();
			break;
		case Mode.Recruit:
			RightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.OPPev_Btn_T_Call);
			StatusWindowObj.SetActive(value: false);
			MemberWindowObj.SetActive(value: false);
			RecruitWindowObj.SetActive(value: true);
			StatusButtonBack.color = Color.white;
			MemberButtonBack.color = Color.white;
			RecruitButtonBack.color = BUTTON_SELECT_COLOR;
			yield return UpdateRecruitApplyInfos();
			break;
		}
		CommonUtilBase.DeleteConnectDialog();
	}

	private IEnumerator TeamInfoUpdate()
	{
		yield return OfficialPvMenuManager.GetMyTeamData(delegate(OfficialPvpTeamdata? team)
		{
			// The callback receives a nullable team; null leaves myTeamData as it was.
			if (team.HasValue)
			{
				myTeamData = team.Value;
			}
		}, PvInSessionEle);
	}

	private IEnumerator UpdateTeamStatus()
	{
		// Refreshes first so the leader check below uses the current leader_no.
		yield return TeamInfoUpdate();
		isLeader = myTeamData.leader_no == PlayerController.inst.fieldPlayer.playerNo;
		if (isLeader && PvState != OfficialPvMenuManager.OfficialPvState.FinalSelection)
		{
			RecruitButtonBack.transform.parent.gameObject.SetActive(true);
		}
		else
		{
			RecruitButtonBack.transform.parent.gameObject.SetActive(false);
		}
		int myRank = 0;
		// myRank stays 0 unless the callback sets it, and any value at or below 0 shows a fixed
		// string instead of a number.
		yield return OfficialPvMenuManager.GetMyTeamRank(delegate(int rank)
		{
			myRank = rank;
		}, myTeamData, PvState == OfficialPvMenuManager.OfficialPvState.FinalSelection, PvInSessionEle);
		LeaderLabel.text = myTeamData.leader_name;
		// Evaluation is left to right, so when score and final_score are numeric they are added
		// before the suffix is appended. For example, 10 and 5 give "15" plus the suffix.
		PointLabel.text = ((PvState == OfficialPvMenuManager.OfficialPvState.FinalSelection) ? (myTeamData.score + myTeamData.final_score + Module.gxn<string>(2688472159u)) : (myTeamData.score + Module.gxm<string>(401318495u)));
		RankLabel.text = ((myRank <= 0) ? Module.gxn<string>(2062112669u) : myRank.ToString());
		// Shows the current member count, then a separator, then the rule's team_max_num.
		MemberLabel.text = myTeamData.member_num + Module.gxl<string>(3049086634u) + PvInSessionRuleEle.team_max_num;
		// The button mode is reset to Search every time. The button itself is shown only to a
		// leader of a team with at most one member, outside final selection.
		selectSearchMode = SearchButtonMode.Search;
		if (isLeader && myTeamData.member_num <= 1 && PvState != OfficialPvMenuManager.OfficialPvState.FinalSelection)
		{
			TeamSearchButtonObj.SetActive(value: true);
			TeamSearchButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.OPPev_Btn_T_Search);
		}
		else
		{
			TeamSearchButtonObj.SetActive(value: false);
		}
		yield return null;
	}

	private IEnumerator UpdateTeamMemberInfos()
	{
		// Starts as an empty array, so the bar loop is skipped if the callback never assigns a
		// result.
		OfficialPvPteamMemberData[] datas = new OfficialPvPteamMemberData[0];
		yield return CommonApi.OPvPGetMemberinfo(delegate(OfficialPvPteamMemberData[] dst)
		{
			datas = dst;
		}, PvInSessionEle.tournament_no);
		// A leader alone in the team (at most one entry) gets Search. A non-leader gets Withdrawal
		// outside final selection. In final selection the button is hidden.
		if (isLeader)
		{
			if (datas.Length <= 1 && PvState != OfficialPvMenuManager.OfficialPvState.FinalSelection)
			{
				if (!TeamSearchButtonObj.activeInHierarchy)
				{
					TeamSearchButtonObj.SetActive(value: true);
				}
				TeamSearchButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.OPPev_Btn_T_Search);
				selectSearchMode = SearchButtonMode.Search;
			}
			else
			{
				TeamSearchButtonObj.SetActive(value: false);
			}
		}
		else if (PvState != OfficialPvMenuManager.OfficialPvState.FinalSelection)
		{
			if (!TeamSearchButtonObj.activeInHierarchy)
			{
				TeamSearchButtonObj.SetActive(value: true);
			}
			TeamSearchButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.OPPev_Btn_T_Taibo);
			selectSearchMode = SearchButtonMode.Withdrawal;
		}
		else
		{
			TeamSearchButtonObj.SetActive(value: false);
		}
		// Clears the previous tab's bars before new ones are added to MemberGrid.
		DeleteBar();
		for (int i = 0; i < datas.Length; i++)
		{
			GameObject barObj = CommonApiBase.CreatePreUI(barPrefab, MemberGrid.transform);
			if (barObj != null)
			{
				// Member bars are also attached to the recruit draggable panel.
				UIDragPanelContents dragContents = barObj.AddComponent<UIDragPanelContents>();
				dragContents.draggablePanel = ReqruitDraggablePanel;
				PlayerInfoBar component = barObj.GetComponent<PlayerInfoBar>();
				barList.Add(component);
				// Member data is set directly from the server reply, and the local player's bar is
				// highlighted.
				component.SetInfo(gameObject, SELECT_METHOD_NAME, datas[i], 420f);
				if (datas[i].char_no == PlayerController.inst.fieldPlayer.playerNo)
				{
					component.SetMyInfoColor();
				}
			}
		}
		// Repositions the grid, then refreshes focus so keyboard navigation reaches the new bars.
		MemberGrid.Reposition();
		ResetFocud();
	}

	private IEnumerator UpdateRecruitApplyInfos()
	{
		yield return TeamInfoUpdate();
		// Only the leader can open this tab, and here the button is always visible.
		if (!TeamSearchButtonObj.activeInHierarchy)
		{
			TeamSearchButtonObj.SetActive(value: true);
		}
		// rec_flg 1 turns the button into WantedStop; any other value turns it into Recruit.
		isRecruiting = myTeamData.rec_flg == 1;
		if (isRecruiting)
		{
			TeamSearchButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.OPPev_Tab_Search_ST);
			selectSearchMode = SearchButtonMode.WantedStop;
			// When recruiting with member_num at 6 or more, this tab issues the toggle call
			// itself. On success it switches the local state and button to Recruit.
			if (myTeamData.member_num >= 6)
			{
				yield return CommonApi.OPvPRecruitFlgOnOff(delegate(ServerApiResult res)
				{
					if (res == ServerApiResult.GAMEAPIRESULT_OK)
					{
						isRecruiting = false;
						TeamSearchButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.OPPev_Tab_Search);
						selectSearchMode = SearchButtonMode.Recruit;
					}
				}, PvInSessionEle.tournament_no);
			}
		}
		else
		{
			TeamSearchButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.OPPev_Tab_Search);
			selectSearchMode = SearchButtonMode.Recruit;
		}
		// Empty default, so no bars are built if the callback never assigns a result.
		OfficialPvpAppData[] appDatas = new OfficialPvpAppData[0];
		yield return CommonApi.OPvPRecApplist(delegate(OfficialPvpAppData[] datas)
		{
			appDatas = datas;
		}, PvInSessionEle.tournament_no);
		DeleteBar();
		// Scroll position and clip range are reset before the list is rebuilt.
		ReqruitDraggablePanel.transform.localPosition = DEFAULT_PANEL_POS;
		if (ReqruitDraggablePanel.panel != null)
		{
			ReqruitDraggablePanel.panel.clipRange = DEFAULT_PANEL_CLIPRANGE;
		}
		int cnt = 0;
		for (int i = 0; i < appDatas.Length; i++)
		{
			GameObject barObj = CommonApiBase.CreatePreUI(barPrefab, ReqruitGrid.transform);
			if (barObj != null)
			{
				UIDragPanelContents dragContents = barObj.AddComponent<UIDragPanelContents>();
				dragContents.draggablePanel = ReqruitDraggablePanel;
				PlayerInfoBar playerInfoBar = barObj.GetComponent<PlayerInfoBar>();
				barList.Add(playerInfoBar);
				// Each applicant's profile is fetched in its own coroutine, and cnt goes up by one
				// as each finishes.
				GetMemberProfile(delegate
				{
					cnt++;
				}, appDatas[i].char_no, playerInfoBar);
			}
		}
		ReqruitGrid.Reposition();
		// DeleteBar emptied barList, so its count equals the number of bars created here. The loop
		// waits a frame at a time until every profile fetch has reported back.
		while (barList.Count > cnt)
		{
			yield return null;
		}
		ResetFocud();
	}

	private void DeleteBar()
	{
		if (barList != null)
		{
			for (int i = 0; i < barList.Count; i++)
			{
				// DestroyImmediate removes the old bars at once, before the grid repositions new
				// ones in the same frame.
				UnityEngine.Object.DestroyImmediate(barList[i].gameObject);
			}
			barList.Clear();
		}
	}

	/// <summary>
	/// res comes from SelectExec, as 1 for yes and -1 for no. Either server outcome shows a popup
	/// whose OK reloads the current tab.
	/// </summary>
	private IEnumerator ReqruitApplyReplyExec(int charNo, int res)
	{
		CommonUtilBase.CreateConnectDialog();
		yield return CommonApi.OPvPAppResSend(delegate(ServerApiResult s_res)
		{
			CommonUtilBase.DeleteConnectDialog();
			if (s_res == ServerApiResult.GAMEAPIRESULT_OK)
			{
				OkWindowExec.Create(delegate
				{
					StartCoroutine(SetMode(selectMode));
				}, StringTable.GetStringTable(StringTable.TableData.OPPev_Pop_App_T), StringTable.GetStringTable(StringTable.TableData.OPPev_Ment_Full));
			}
			else
			{
				OkWindowExec.Create(delegate
				{
					StartCoroutine(SetMode(selectMode));
				}, StringTable.GetStringTable(StringTable.TableData.OPPev_Pop_App_T), StringTable.GetStringTable(StringTable.TableData.OPPev_Pop_App));
			}
		}, charNo, res, PvInSessionEle.tournament_no);
	}

	/// <summary>
	/// Starts the profile fetch on this component; the returned Coroutine can be waited on, though
	/// UpdateRecruitApplyInfos counts callbacks instead.
	/// </summary>
	private Coroutine GetMemberProfile(Action<bool> dst, int player_no, PlayerInfoBar bar)
	{
		return StartCoroutine(getMemberProfile(dst, player_no, bar));
	}

	private IEnumerator getMemberProfile(Action<bool> dst, int player_no, PlayerInfoBar bar)
	{
		GetCharacterProfileRespons resPacket = null;
		PacketRecieveHandler recieveEvt = null;
		// Declared as null first so the handler can refer to itself and unsubscribe. It accepts
		// only a profile reply whose character_no matches, so several fetches running at once each
		// catch their own.
		recieveEvt = delegate(PacketType packetType, ResponsePacket packet)
		{
			if (packet is GetCharacterProfileRespons && ((GetCharacterProfileRespons)packet).info.character_no == player_no)
			{
				resPacket = (GetCharacterProfileRespons)packet;
				NetManager.inst.packetRecieveEvent -= recieveEvt;
			}
		};
		NetManager.inst.packetRecieveEvent += recieveEvt;
		NetManager.inst.SendPacket(new GetCharacterProfileRequest(player_no), true);
		// Checks once per frame until the handler stores the matching reply.
		while (resPacket == null)
		{
			yield return null;
		}
		bar.SetInfo(gameObject, SELECT_METHOD_NAME, resPacket.info, 420f);
		if (resPacket.info.character_no == PlayerController.inst.fieldPlayer.playerNo)
		{
			bar.SetMyInfoColor();
		}
		// Signals completion, which moves the waiting counter in UpdateRecruitApplyInfos.
		dst.Invoke(obj: true);
	}

	private IEnumerator WithdrawalExec()
	{
		CommonUtilBase.CreateConnectDialog();
		// On success the OK popup returns to the Status tab, which reruns the leader and button
		// checks. On failure only an error popup shows.
		yield return CommonApi.OPvPSecession(delegate(ServerApiResult res)
		{
			CommonUtilBase.DeleteConnectDialog();
			if (res == ServerApiResult.GAMEAPIRESULT_OK)
			{
				OkWindowExec.Create(delegate
				{
					StartCoroutine(SetMode(Mode.Status));
				}, StringTable.GetStringTable(StringTable.TableData.OPPev_Ment_Secession_C), string.Format(StringTable.GetStringTable(StringTable.TableData.OPPev_Ment_Secession_L), myTeamData.leader_name) + Module.gxn<string>(734184988u) + StringTable.GetStringTable(StringTable.TableData.OPPev_Ment_Secession_CR));
			}
			else
			{
				OkWindowExec.Create(delegate
				{
				}, StringTable.GetStringTable(StringTable.TableData.OPPev_Ment_Secession_MF_T), StringTable.GetStringTable(StringTable.TableData.OPPev_Ment_Secession_MF));
			}
		}, myTeamData.team_name, PvInSessionEle.tournament_no);
	}

	/// <summary>
	/// Called by a bar through SELECT_METHOD_NAME. In the Member tab it uses the bar's member data;
	/// in any other tab it uses the bar's profile. The local player's own bar and bars with no data
	/// are ignored.
	/// </summary>
	private void SelectExec(PlayerInfoBar bar)
	{
		if (selectMode == Mode.Member)
		{
			OfficialPvPteamMemberData? memberData = bar.MemberData;
			if (!memberData.HasValue || memberData.Value.char_no == PlayerController.inst.fieldPlayer.playerNo)
			{
				return;
			}
			// Lets the profile window offer leader actions only when this player leads outside
			// final selection. This window stays hidden until that window closes, and a YES result
			// reloads the tab.
			bool flag = isLeader && PvState != OfficialPvMenuManager.OfficialPvState.FinalSelection;
			gameObject.SetActive(value: false);
			OfficialPvProfileWindow.Create(delegate(GameConstants.WindowResult res)
			{
				gameObject.SetActive(value: true);
				if (res == GameConstants.WindowResult.YES)
				{
					StartCoroutine(SetMode(selectMode));
				}
			}, memberData.Value, myTeamData.team_name, flag, PvInSessionEle.tournament_no);
			return;
		}
		GetCharacterProfileRespons.CharacterProfileInfo? prof = bar.Profile;
		if (prof.HasValue && prof.Value.character_no != PlayerController.inst.fieldPlayer.playerNo)
		{
			YesNoExec.Create(delegate(bool res)
			{
				// Maps the yes/no answer to 1 or -1 for ReqruitApplyReplyExec.
				StartCoroutine(ReqruitApplyReplyExec(prof.Value.character_no, res ? 1 : -1));
			}, StringTable.GetStringTable(StringTable.TableData.OPPev_Ment_Regist), string.Format(StringTable.GetStringTable(StringTable.TableData.OPPev_Ment_Registr), prof.Value.character_name));
		}
	}

	public override void OnChildClick(GameObject component)
	{
		// Click handling runs as a coroutine so branches can wait for server calls.
		StartCoroutine(OnClickTask(component));
	}

	protected virtual IEnumerator OnClickTask(GameObject component)
	{
		// Matches the clicked object's name against stored strings. The first three switch to the
		// Status, Member and Recruit tabs, the fourth runs the current selectSearchMode action,
		// and the last closes with Back.
		if (component.name == Module.gxm<string>(2053349017u))
		{
			yield return SetMode(Mode.Status);
		}
		else if (component.name == Module.gxp<string>(1481259324u))
		{
			yield return SetMode(Mode.Member);
		}
		else if (component.name == Module.gxo<string>(1101975455u))
		{
			yield return SetMode(Mode.Recruit);
		}
		else if (component.name == Module.gxn<string>(1921000834u))
		{
			switch (selectSearchMode)
			{
			case SearchButtonMode.Search:
				// Hides this window while the search window is open. OK from search reports OK and
				// destroys this window; any other result shows it again.
				gameObject.SetActive(value: false);
				OfficialPvTeamSearchWindow.Create(delegate(GameConstants.WindowResult res)
				{
					if (res == GameConstants.WindowResult.OK)
					{
						result(GameConstants.WindowResult.OK);
						UnityEngine.Object.Destroy(gameObject);
					}
					else
					{
						gameObject.SetActive(value: true);
					}
				}, PvInSessionEle.tournament_no, PvInSessionRuleEle);
				break;
			case SearchButtonMode.Withdrawal:
				YesNoExec.Create(delegate(bool res)
				{
					if (res)
					{
						StartCoroutine(WithdrawalExec());
					}
				}, StringTable.GetStringTable(StringTable.TableData.OPPev_Ment_Secession_Q), string.Format(StringTable.GetStringTable(StringTable.TableData.OPPev_Ment_Secession), myTeamData.leader_name) + Module.gxo<string>(3514266244u) + StringTable.GetStringTable(StringTable.TableData.OPPev_Ment_Secession_R));
				break;
			case SearchButtonMode.Recruit:
				// Recruit and WantedStop make the same OPvPRecruitFlgOnOff call; they differ only
				// in popup texts. Success reloads the current tab.
				yield return CommonApi.OPvPRecruitFlgOnOff(delegate(ServerApiResult res)
				{
					if (res == ServerApiResult.GAMEAPIRESULT_OK)
					{
						OkWindowExec.Create(delegate
						{
							StartCoroutine(SetMode(selectMode));
						}, StringTable.GetStringTable(StringTable.TableData.OPPev_Tab_Search_Title), StringTable.GetStringTable(StringTable.TableData.OPPev_Tab_Search_OK));
					}
					else
					{
						OkWindowExec.Create(delegate
						{
						}, StringTable.GetStringTable(StringTable.TableData.OPPev_Tab_Search_Title), StringTable.GetStringTable(StringTable.TableData.OPPev_Tab_Search_Error));
					}
				}, PvInSessionEle.tournament_no);
				break;
			case SearchButtonMode.WantedStop:
				yield return CommonApi.OPvPRecruitFlgOnOff(delegate(ServerApiResult res)
				{
					if (res == ServerApiResult.GAMEAPIRESULT_OK)
					{
						OkWindowExec.Create(delegate
						{
							StartCoroutine(SetMode(selectMode));
						}, StringTable.GetStringTable(StringTable.TableData.OPPev_Tab_Search_ST), StringTable.GetStringTable(StringTable.TableData.OPPev_Tab_Search_ST_OK));
					}
					else
					{
						OkWindowExec.Create(delegate
						{
						}, StringTable.GetStringTable(StringTable.TableData.OPPev_Tab_Search_ST), StringTable.GetStringTable(StringTable.TableData.OPPev_Tab_Search_ST_Error));
					}
				}, PvInSessionEle.tournament_no);
				break;
			}
		}
		else if (component.name == Module.gxo<string>(880247332u))
		{
			result(GameConstants.WindowResult.Back);
			UnityEngine.Object.Destroy(gameObject);
		}
	}

	public override void OnBackKey()
	{
		// Ignored while an overlay panel exists, so the back key does not close this window
		// underneath it.
		if (OverlayUiPanelControl.isExist)
		{
			return;
		}
		result(GameConstants.WindowResult.Back);
		UnityEngine.Object.Destroy(gameObject);
	}

	private void SetFocus()
	{
		// Created once in Awake. ResetFocud later replaces its parts without creating a new
		// component.
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, gameObject);
	}

	private void ResetFocud()
	{
		// Called after each bar rebuild so focus matches the current barList.
		m_FocusCom.SetParts(GetFocusObjList(), false);
	}

	/// <summary>
	/// Order: the three tab buttons, the close button and the search button (each the parent of its
	/// label), then the bars in creation order.
	/// </summary>
	public List<GameObject> GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();
		list.Add(StatusButtonLabel.transform.parent.gameObject);
		list.Add(MemberButtonLabel.transform.parent.gameObject);
		list.Add(RecruitButtonLabel.transform.parent.gameObject);
		list.Add(CloseButtonLabel.transform.parent.gameObject);
		list.Add(TeamSearchButtonLabel.transform.parent.gameObject);
		foreach (PlayerInfoBar bar in barList)
		{
			list.Add(bar.gameObject);
		}
		return list;
	}

	private enum Mode
	{
		Status,
		Member,
		Recruit
	}

	/// <summary>
	/// Four actions for the one shared search button, chosen by the tab refresh methods.
	/// </summary>
	private enum SearchButtonMode
	{
		Search,
		Withdrawal,
		Recruit,
		WantedStop
	}
}
