/*
 * Drives the menu panel for the preliminary round of an official tournament. It shows the team's
 * leader, points, rank and members, and offers matching, watching, rules, ranking, team detail and
 * close buttons. Create instantiates the prefab, so Awake fills the fixed captions before Init
 * writes the team values and starts the InfoUpdate coroutine. InfoUpdate asks the server for the
 * time, remaining attempts, rank, guild team data and application results. Child windows hide this
 * panel; on return they re-show it and usually run TeamInfoUpdate, which refetches team data and
 * then repeats InfoUpdate. Closing reports through the stored callback, or calls
 * OfficialPvMenuManager.Delete when there is none.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OfficialPvPreliminaryMenuWindow : UiPanelControl
{	
	[SerializeField]
	private UILabel LeftTitleLabel;

	[SerializeField]
	protected UILabel RightTitleLabel;

	[SerializeField]
	protected UILabel MatchingButtonLabel;

	[SerializeField]
	private UILabel RuleButtonLabel;

	[SerializeField]
	private UILabel RankingButtonLabel;

	[SerializeField]
	private UILabel TeamDetailButtonLabel;

	[SerializeField]
	private UILabel CloseButtonLabel;

	[SerializeField]
	protected UILabel RemainingLabel;

	[SerializeField]
	protected UILabel LeaderLabel;

	[SerializeField]
	private UILabel LeaderTextLabel;

	[SerializeField]
	protected UILabel PointLabel;

	[SerializeField]
	private UILabel PointTextLabel;

	[SerializeField]
	protected UILabel RankLabel;

	[SerializeField]
	private UILabel RankTextLabel;

	[SerializeField]
	protected UILabel MemberLabel;

	[SerializeField]
	private UILabel MemberTextLabel;

	[SerializeField]
	protected GameObject MatchingButtonObj;

	[SerializeField]
	protected UISlicedSprite MatchingButtonBack;

	[SerializeField]
	private GameObject TeamDetailButtonObj;

	[SerializeField]
	private UILabel TextLabel;

	[SerializeField]
	private UISlicedSprite TextFrame;

    [SerializeField]
    private UILabel WatchingButtonLabel;

    [SerializeField]
    protected GameObject WatchingButtonObj;

    protected OfficialPvpTeamdata myTeamData;

	/// <summary>
	/// Tournament in session; Init reads qualifying_rule_no from it, so it must be non-null, and
	/// its tournament_type picks the personal (Pvp, TPvP) or guild branch everywhere below.
	/// </summary>
	protected OfficialPvElement PvInSessionEle;

	/// <summary>
	/// Rule looked up from the tournament's qualifying_rule_no; it supplies the daily match window
	/// strings and team_max_num.
	/// </summary>
	protected OfficialPvRulesElement PvInSessionRule;

	private UIFocusableComponent m_FocusCom;

	/// <summary>
	/// Parent callback; when null, each close path calls OfficialPvMenuManager.Delete instead.
	/// </summary>
	protected Action<GameConstants.WindowResult> result;

	/// <summary>
	/// Grey tints applied to the matching button and its label when no attempts remain.
	/// </summary>
	private readonly Color32 OFF_BUTTON_COLOR = new Color32(81, 81, 81, byte.MaxValue);

	private readonly Color32 OFF_BUTTON_LABEL_COLOR = new Color32(121, 121, 121, byte.MaxValue);

	/// <summary>
	/// Instantiates the prefab and initialises it; res later receives OK after a completed child
	/// flow, or Close.
	/// </summary>
	public static OfficialPvPreliminaryMenuWindow Create(Action<GameConstants.WindowResult> res, OfficialPvpTeamdata teamData, OfficialPvElement ele)
	{
		OfficialPvPreliminaryMenuWindow component = CommonApiBase.CreateUi("UI/Official/OfficialPvPreliminaryMenuWindow", "OfficialPvPreliminaryMenuWindow").GetComponent<OfficialPvPreliminaryMenuWindow>();
		component.Init(res, teamData, ele);
		return component;
	}

	/// <summary>
	/// Callback-less variant, so closing this panel tears the menu down through
	/// OfficialPvMenuManager.Delete.
	/// </summary>
	public static OfficialPvPreliminaryMenuWindow Create(OfficialPvpTeamdata teamData, OfficialPvElement ele)
	{
		OfficialPvPreliminaryMenuWindow component = CommonApiBase.CreateUi("UI/Official/OfficialPvPreliminaryMenuWindow", "OfficialPvPreliminaryMenuWindow").GetComponent<OfficialPvPreliminaryMenuWindow>();
		component.Init(null, teamData, ele);
		return component;
	}

	/// <summary>
	/// Shows the caller's team data right away; the rank stays blank until InfoUpdate fetches it.
	/// </summary>
	protected virtual void Init(Action<GameConstants.WindowResult> res, OfficialPvpTeamdata teamData, OfficialPvElement ele)
	{
		myTeamData = teamData;
		PvInSessionEle = ele;
		result = res;
		PvInSessionRule = GlobalResources.GLOBAL_RESOURCES.officialPvRuleData.find(PvInSessionEle.qualifying_rule_no);
		LeaderLabel.text = teamData.leader_name;
		PointLabel.text = teamData.score + StringTable.GetStringTable(StringTable.TableData.POINT_UNIT);
		RankLabel.text = string.Empty;
		// Personal teams (Pvp, TPvP) show members as "count/max" and keep the team detail
		// button; every other type hides both.
		if (PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.Pvp || PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.TPvP)
		{
			MemberLabel.text = teamData.member_num + "/" + PvInSessionRule.team_max_num;
		}
		else
		{
			MemberLabel.text = string.Empty;
			UnityEngine.Object.Destroy(TeamDetailButtonObj);
		}
		// Focus is built before InfoUpdate runs, so every button in GetFocusObjList is registered
		// even if the coroutine later hides one.
		SetFocus();
		StartCoroutine(InfoUpdate());
	}

	protected override void Awake()
	{
		base.Awake();
		LeftTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.PRELIMINARY_TOURNAMENT);
		RightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.LEADER);
		MatchingButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.MATCHING);
		RuleButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.RULE);
		RankingButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.RANK);
		CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_CLOSE);
		LeaderTextLabel.text = StringTable.GetStringTable(StringTable.TableData.NAME);
		PointTextLabel.text = StringTable.GetStringTable(StringTable.TableData.POINT);
		if (TeamDetailButtonLabel != null)
		{
			TeamDetailButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.TEAM_DETAIL);
		}
		if (TextLabel != null)
		{
			TextLabel.text = StringTable.GetStringTable(StringTable.TableData.OPPETITE_TOURNAMENT_REST);
		}
		RankTextLabel.text = StringTable.GetStringTable(StringTable.TableData.RANK);
		MemberTextLabel.text = StringTable.GetStringTable(StringTable.TableData.MEMBER);
        WatchingButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.WATCHING_BUTTON);
    }

	/// <summary>
	/// Runs as a chain of server requests, each yielded in turn, so later steps see values set by
	/// earlier callbacks.
	/// </summary>
	protected virtual IEnumerator InfoUpdate()
	{
		CommonUtilBase.CreateConnectDialog();
		// Local time is only a starting value; the server time callback replaces it and assumes a
		// non-null result.
		DateTime now = DateTime.Now;
		yield return OfficialPvMenuManager.GetNowTime(delegate(DateTime? t)
		{
			now = t.Value;
		}, true);
		TimeSpan startTime = TimeSpan.Parse(PvInSessionRule.game_start_time);
		TimeSpan endTime = TimeSpan.Parse(PvInSessionRule.game_end_time);
		// True when the server time of day lies inside the rule's window, inclusive: start
		// 12:00:00, end 13:00:00 and now 12:30 give true; 13:00:01 gives false.
		bool beforeTime = now.TimeOfDay >= startTime && now.TimeOfDay <= endTime;
		if (beforeTime)
		{
			MatchingButtonObj.SetActive(true);
			WatchingButtonObj.SetActive(true);
			int remaining = 0;
			// Personal tournaments read remaining attempts from the OPvP affiliation table, all
			// others from the OGvG one, keyed by tournament_no.
			if (PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.Pvp || PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.TPvP)
			{
				yield return CommonApi.OPvPGetAffTable(delegate(OPvPGetAffTableData dst)
				{
					remaining = dst.possTimes;
				}, PvInSessionEle.tournament_no);
			}
			else
			{
				yield return CommonApi.OGvGGetAffTable(delegate(OGvGGetAffTableData dst)
				{
					remaining = dst.possTimes;
				}, PvInSessionEle.tournament_no);
			}
			RemainingLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.TOURNAMENT_RESTOCK), remaining);
			// Zero or fewer attempts turns off the collider so clicks are not delivered and greys
			// the button; the else branch restores white because this coroutine reruns after child
			// windows close.
			if (remaining <= 0)
			{
				MatchingButtonObj.GetComponent<Collider>().enabled = false;
				MatchingButtonBack.color = OFF_BUTTON_COLOR;
				MatchingButtonLabel.color = OFF_BUTTON_LABEL_COLOR;
			}
			else
			{
				MatchingButtonObj.GetComponent<Collider>().enabled = true;
				MatchingButtonBack.color = Color.white;
				MatchingButtonLabel.color = Color.white;
			}
		}
		else
		{
			// Outside the window only the matching button is hidden; the watching button keeps its
			// current active state.
			MatchingButtonObj.SetActive(false);
			RemainingLabel.text = StringTable.GetStringTable(StringTable.TableData.TOURNAMENT_REST) + "\n" + string.Format(StringTable.GetStringTable(StringTable.TableData.PRELIMINARY_MATCHING_TIME), PvInSessionRule.game_start_time, PvInSessionRule.game_end_time);
		}
		int myRank = 0;
		yield return OfficialPvMenuManager.GetMyTeamRank(delegate(int rank)
		{
			myRank = rank;
		}, myTeamData, false, PvInSessionEle);
		// A rank of zero or less is shown as "-".
		RankLabel.text = ((myRank > 0) ? myRank.ToString() : "-");
		// Guild tournaments swap in the guild's team data; the member count is then shown without
		// a maximum.
		if (PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.Gvg || PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.TGvG)
		{
			yield return OfficialPvMenuManager.GetGuildTeamInfo(delegate(OfficialPvpTeamdata data)
			{
				myTeamData = data;
				RightTitleLabel.text = myTeamData.team_name;
				LeaderLabel.text = myTeamData.leader_name;
				PointLabel.text = myTeamData.score + StringTable.GetStringTable(StringTable.TableData.POINT_UNIT);
				MemberLabel.text = myTeamData.member_num.ToString();
			}, myTeamData);
		}
		if (PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.Pvp || PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.TPvP)
		{
			// The notice text and its frame appear only when the personal team has at most one
			// member.
			if (myTeamData.member_num <= 1)
			{
				TextLabel.enabled = true;
				TextFrame.enabled = true;
			}
			else
			{
				TextLabel.enabled = false;
				TextFrame.enabled = false;
			}
			// The connect dialog opened at the start is removed in this callback. No popup appears
			// when charName is empty or rec is 0; rec 1 shows accepted, -1 or 2 refused, and any
			// other value the generic message.
			yield return CommonApi.OPvPRecAppAns(delegate(OfficialPvPAppRecData dst)
			{
				CommonUtilBase.DeleteConnectDialog();
				if (dst.charName != string.Empty && dst.rec != 0)
				{
					string title = StringTable.GetStringTable(StringTable.TableData.APPLICATION_RESULT_TITLE);
					string message = string.Empty;
					if (dst.rec == 1)
					{
						message = string.Format(StringTable.GetStringTable(StringTable.TableData.APPLICATION_RESULT_ACCEPTED), dst.charName);
					}
					else if (dst.rec == -1 || dst.rec == 2)
					{
						message = string.Format(StringTable.GetStringTable(StringTable.TableData.APPLICATION_RESULT_REFUSED), dst.charName);
					}
					else
					{
						message = string.Format(StringTable.GetStringTable(StringTable.TableData.APPLICATION_RESULT_OTHER), dst.charName);
					}
					OkWindowExec.Create(delegate(bool res)
					{
					}, title, message);
				}
			}, PvInSessionEle.tournament_no);
		}
		else
		{
			TextLabel.enabled = false;
			TextFrame.enabled = false;
		}
	}

	/// <summary>
	/// Refreshes team data after a child window closes; a null result keeps the previous
	/// myTeamData.
	/// </summary>
	private IEnumerator TeamInfoUpdate()
	{
		yield return OfficialPvMenuManager.GetMyTeamData(delegate(OfficialPvpTeamdata? team)
		{
			if (team.HasValue)
			{
				myTeamData = team.Value;
			}
		}, PvInSessionEle);
		LeaderLabel.text = myTeamData.leader_name;
		PointLabel.text = myTeamData.score + StringTable.GetStringTable(StringTable.TableData.POINT_UNIT);
		RankLabel.text = string.Empty;
		if (PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.Pvp || PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.TPvP)
		{
			MemberLabel.text = myTeamData.member_num + "/" + PvInSessionRule.team_max_num;
		}
		else
		{
			MemberLabel.text = string.Empty;
			UnityEngine.Object.Destroy(TeamDetailButtonObj);
		}
		// Waits for a full InfoUpdate pass, which re-checks the window, attempts, rank and
		// messages.
		yield return InfoUpdate();
	}

	public override void OnChildClick(GameObject component)
	{
		// Each click gets its own coroutine, dispatched by the clicked object's name.
		StartCoroutine(OnClickTask(component));
	}

	protected virtual IEnumerator OnClickTask(GameObject component)
    {
        switch (component.name)
        {
            // Case labels must match the GameObject names in the prefab exactly.
            case "MatchingButton":
				// The panel is hidden, not destroyed, so the callback can re-show it; OK from
				// matching passes OK up and destroys this panel, while any other result re-shows
				// it and refreshes the team.
				gameObject.SetActive(false);
				OfficialPvMatchingWindow.Create(delegate(GameConstants.WindowResult res)
				{
					if (res != GameConstants.WindowResult.OK)
					{
						gameObject.SetActive(true);
						StartCoroutine(TeamInfoUpdate());
					}
					else
					{
						if (result != null)
						{
							result(GameConstants.WindowResult.OK);
						}
						else
						{
							OfficialPvMenuManager.Delete();
						}
						UnityEngine.Object.Destroy(gameObject);
					}
				}, PvInSessionEle, PvInSessionRule, myTeamData.team_no, OfficialPvMenuManager.OfficialPvState.Qualifying);
				break;
            case "WatchingButton":
				gameObject.SetActive(false);
				OfficialPvWatchingMenuWindow.Create(delegate(GameConstants.WindowResult res)
				{
					// Unlike matching, returning from watching does not reload team data.
					if (res != GameConstants.WindowResult.OK)
                    {
						gameObject.SetActive(true);
                    }
					else
                    {
						if (result != null)
						{
							result(GameConstants.WindowResult.OK);
						}
						else
						{
							OfficialPvMenuManager.Delete();
						}
						UnityEngine.Object.Destroy(gameObject);
                    }
				}, PvInSessionEle, PvInSessionRule, myTeamData);
                break;
            // Same hide, return and OK handling as matching, but for the team detail window.
            case "TeamDetailButton":
                gameObject.SetActive(false);
                OfficialPvTeamInfoWindow.Create(delegate (GameConstants.WindowResult res)
                {
                    if (res != GameConstants.WindowResult.OK)
                    {
                        gameObject.SetActive(true);
                        StartCoroutine(TeamInfoUpdate());
                    }
                    else
                    {
                        if (result != null)
                        {
                            result(GameConstants.WindowResult.OK);
                        }
                        else
                        {
                            OfficialPvMenuManager.Delete();
                        }
                        UnityEngine.Object.Destroy(gameObject);
                    }
                }, myTeamData, PvInSessionEle);
                break;
            case "RuleButton":
                gameObject.SetActive(false);
                // The schedule window's result is ignored; this panel always returns and
                // refreshes.
                OfficialPvScheduleWindow.Create(delegate(GameConstants.WindowResult res)
                {
                    gameObject.SetActive(true);
                    StartCoroutine(TeamInfoUpdate());
                }, PvInSessionEle, OfficialPvMenuManager.GetOfficialPvState(PvInSessionEle, true));
                break;
            case "RankingButton":
                gameObject.SetActive(false);
                // The ranking window reports a bool that is also ignored here.
                OfficialPvRankingWindow.Create(delegate (bool res)
                {
                    gameObject.SetActive(true);
                    StartCoroutine(TeamInfoUpdate());
                }, PvInSessionEle, false, true, myTeamData.team_no);
				break;
			// Closing reports Close to the parent or deletes the menu, then destroys this panel.
			case "CloseButton":
				if (result != null)
				{
					result(GameConstants.WindowResult.Close);
				}
				else
				{
					OfficialPvMenuManager.Delete();
				}
				UnityEngine.Object.Destroy(gameObject);
				break;
		}
		// Yields once so the method stays an iterator; all branches above run before this first
		// yield.
		yield return null;
	}

	/// <summary>
	/// Ignored while an overlay panel is open, so the back key closes that overlay first; otherwise
	/// it behaves like the close button.
	/// </summary>
	public override void OnBackKey()
	{
		if (OverlayUiPanelControl.isExist)
		{
			return;
		}
		if (result != null)
		{
			result(GameConstants.WindowResult.Close);
		}
		else
		{
			OfficialPvMenuManager.Delete();
		}
		Destroy(gameObject);
	}

	private void SetFocus()
	{
		// Vertical navigation follows the order of the list, top to bottom.
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.VERTICAL, gameObject);
	}

	/// <summary>
	/// The rule, ranking, team detail, matching and close buttons are reached as their label's
	/// parent object. The order is rule, ranking, team detail, watching, matching, close.
	/// </summary>
	public List<GameObject> GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();
		list.Add(RuleButtonLabel.transform.parent.gameObject);
		list.Add(RankingButtonLabel.transform.parent.gameObject);
		list.Add(TeamDetailButtonLabel.transform.parent.gameObject);
        list.Add(WatchingButtonObj);
        list.Add(MatchingButtonLabel.transform.parent.gameObject);
		list.Add(CloseButtonLabel.transform.parent.gameObject);
		return list;
	}
}
