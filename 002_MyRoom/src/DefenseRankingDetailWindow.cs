/*
 * Shows the ranked teams for one defense element in pages of ten, along with a top-team bar, the
 * player's own team bar and the member bars for a chosen team. SetElement fills everything from a
 * response packet: it empties the member list, pages the rankings from page one and clears all
 * highlighting. Bar and button clicks are not handled here; they are forwarded through the public
 * UnityEvents for the owner to act on. Team bars are built once in Awake, while member bars are
 * created only as needed and then reused. Every content change ends by rebuilding the focus
 * navigation list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DefenseRankingDetailWindow : UiPanelControl
{
	public class ClickEvent : UnityEngine.Events.UnityEvent
	{
	}

	public class TeamBarClickEvent : UnityEngine.Events.UnityEvent<DefenseRanking>
	{
	}

	public class MemberBarClickEvent : UnityEngine.Events.UnityEvent<DefenseRanking.CharaInfo>
	{
	}

	private const int MaxBarCount = 10;

	[SerializeField]
	private UILabel _leftTitleLabel;

	[SerializeField]
	private UILabel _rightTitleLabel;

	[SerializeField]
	private UILabel _closeButtonLabel;

	[SerializeField]
	private UILabel _rewardButtonLabel;

	[SerializeField]
	private GameObject _rewardButton;

	[SerializeField]
	private GameObject _closeButton;

	[SerializeField]
	private UIGrid _rankerBarRoot;

	[SerializeField]
	private BarPageControl _pageInput;

	[SerializeField]
	private UIDraggablePanel _rankerDragPanel;

	[SerializeField]
	private UIGrid _memberBarRoot;

	[SerializeField]
	private UIDraggablePanel _memberDragPanel;

	[SerializeField]
	private DefenseRankingTeamBar _topTeamBar;

	[SerializeField]
	private DefenseRankingTeamBar _myTeamBar;

	private ClickEvent _onClickClose = new ClickEvent();

	private ClickEvent _onClickReward = new ClickEvent();

	private TeamBarClickEvent _onClickTeamBar = new TeamBarClickEvent();

	private MemberBarClickEvent _onClickMemberBar = new MemberBarClickEvent();

	private DefenseRankingTeamBar[] teamBars { get; set; }

	private List<DefenseRankingMemberBar> memberBarList { get; set; }

	private DefenseRanking[] allRankingTeams { get; set; }

	private DefenseRanking selectData { get; set; }

	private UILabel leftTitleLabel
	{
		get
		{
			return _leftTitleLabel;
		}
	}

	private UILabel rightTitleLabel
	{
		get
		{
			return _rightTitleLabel;
		}
	}

	private UILabel closeButtonLabel
	{
		get
		{
			return _closeButtonLabel;
		}
	}

	private UILabel rewardButtonLabel
	{
		get
		{
			return _rewardButtonLabel;
		}
	}

	private GameObject rewardButton
	{
		get
		{
			return _rewardButton;
		}
	}

	private GameObject closeButton
	{
		get
		{
			return _closeButton;
		}
	}

	public ClickEvent onClickClose
	{
		get
		{
			return _onClickClose;
		}
	}

	public ClickEvent onClickReward
	{
		get
		{
			return _onClickReward;
		}
	}

	public TeamBarClickEvent onClickTeamBar
	{
		get
		{
			return _onClickTeamBar;
		}
	}

	public MemberBarClickEvent onClickMemberBar
	{
		get
		{
			return _onClickMemberBar;
		}
	}

	private UIGrid rankerBarRoot
	{
		get
		{
			return _rankerBarRoot;
		}
	}

	private BarPageControl pageInput
	{
		get
		{
			return _pageInput;
		}
	}

	private UIDraggablePanel rankerDragPanel
	{
		get
		{
			return _rankerDragPanel;
		}
	}

	private UIGrid memberBarRoot
	{
		get
		{
			return _memberBarRoot;
		}
	}

	private UIDraggablePanel memberDragPanel
	{
		get
		{
			return _memberDragPanel;
		}
	}

	private DefenseRankingTeamBar topTeamBar
	{
		get
		{
			return _topTeamBar;
		}
	}

	private DefenseRankingTeamBar myTeamBar
	{
		get
		{
			return _myTeamBar;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		// Must run before any method that walks teamBars, because that array is only assigned in
		// CreateTeamBar.
		CreateTeamBar();
		myTeamBar.onClick.AddListener(onClickTeamBar.Invoke);
		rightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.RankingInten_Ranking);
		rewardButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.PoofWindow_Reward);
		closeButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ContentTextScreen_Close);
		memberBarList = new List<DefenseRankingMemberBar>();
		topTeamBar.onClick.AddListener(onClickTeamBar.Invoke);
		// The page control calls back here with the new page number whenever the player changes
		// page.
		pageInput.UpdateFunc = UpdateRankingPage;
	}

	public override void OnChildClick(GameObject component)
	{
		if (component == closeButton)
		{
			onClickClose.Invoke();
		}
		else if (component == rewardButton)
		{
			onClickReward.Invoke();
		}
	}

	public override void OnBackKey()
	{
		onClickClose.Invoke();
	}

	public void SetElement(DefenseElement element, DefenseRankingResponsePacket packet)
	{
		leftTitleLabel.text = element.name;
		if (packet.dataS.Length > 0)
		{
			topTeamBar.element = packet.dataS[0];
		}
		else
		{
			topTeamBar.element = default(DefenseRanking);
		}
		myTeamBar.element = packet.myRankData;
		// A positive current score wins, otherwise the stored best is shown; for example, score 0
		// with bestScore 1500 shows 1500.
		myTeamBar.SetBestLabel((packet.myRankData.score <= 0) ? packet.bestScore : packet.myRankData.score);
		// An empty array hides every existing member bar until a team is chosen.
		SetMemberInfos(new DefenseRanking.CharaInfo[0]);
		SetRankings(packet.dataS);
		// UpdateRankingPage may have re-highlighted the previous selectData, so all bars are
		// cleared here, including the top and own bars. The remembered selectData itself is kept.
		SetAllDeselectTeamBar();
		SetFocus();
	}

	public void SetAllDeselectTeamBar()
	{
		for (int i = 0; i < teamBars.Length; i++)
		{
			teamBars[i].ChangeColor(false);
		}
	}

	public void SetSelectTeamBar(DefenseRanking element)
	{
		selectData = element;
		for (int i = 0; i < teamBars.Length; i++)
		{
			// Matches by dataNo across all twelve bars, so the top bar and its ranking entry can
			// both light up.
			teamBars[i].ChangeColor(element.dataNo == teamBars[i].element.dataNo);
		}
	}

	public void SetMemberInfos(DefenseRanking.CharaInfo[] members)
	{
		GameObject gameObject = (GameObject)Resources.Load("DefenseRanking/CharaBar");
		int i = 0;
		// Counts how many extra bars are needed. A zero or negative value (enough bars already)
		// skips creation; for example, 7 members with 5 bars creates 2.
		int num = members.Length - memberBarList.Count;
		for (; i < num; i++)
		{
			DefenseRankingMemberBar defenseRankingMemberBar = CommonApiBase.CreatePreUI(gameObject, memberBarRoot.transform).GetComponent<DefenseRankingMemberBar>();
			defenseRankingMemberBar.onClick.AddListener(onClickMemberBar.Invoke);
			memberBarList.Add(defenseRankingMemberBar);
		}
		memberBarRoot.repositionNow = true;
		for (int j = 0; j < memberBarList.Count; j++)
		{
			if (members.Length > j)
			{
				memberBarList[j].element = members[j];
				memberBarList[j].gameObject.SetActive(true);
			}
			else
			{
				memberBarList[j].element = default(DefenseRanking.CharaInfo);
				memberBarList[j].gameObject.SetActive(false);
			}
		}
		// Scrolls the member list back to its start after the content changes.
		memberDragPanel.SetDragAmount(0f, 0f, false);
		SetFocus();
	}

	public void SetRankings(DefenseRanking[] teams)
	{
		allRankingTeams = teams;
		pageInput.NowPage = 1;
		// The page count comes from the team count at ten per page; a null array counts as zero
		// teams.
		pageInput.CalcMaxPage(allRankingTeams?.Length ?? 0, MaxBarCount);
		UpdateRankingPage(pageInput.NowPage);
	}

	private void CreateTeamBar()
	{
		GameObject gameObject = (GameObject)Resources.Load("DefenseRanking/RankerBar");
		// Holds ten paged bars plus topTeamBar at index 10 and myTeamBar at index 11, so loops
		// over MaxBarCount touch only the paged bars.
		teamBars = new DefenseRankingTeamBar[12];
		for (int i = 0; i < MaxBarCount; i++)
		{
			teamBars[i] = CommonApiBase.CreatePreUI(gameObject, rankerBarRoot.transform).GetComponent<DefenseRankingTeamBar>();
			teamBars[i].gameObject.SetActive(false);
			teamBars[i].onClick.AddListener(onClickTeamBar.Invoke);
		}
		teamBars[MaxBarCount] = topTeamBar;
		teamBars[11] = myTeamBar;
	}

	private void UpdateRankingPage(int pageIdx)
	{
		// With no teams, the paged bars are hidden and cleared, and the selection highlight is not
		// reapplied.
		if (allRankingTeams == null || allRankingTeams.Length == 0)
		{
			for (int i = 0; i < MaxBarCount; i++)
			{
				teamBars[i].element = default(DefenseRanking);
				teamBars[i].ChangeColor(false);
				teamBars[i].gameObject.SetActive(false);
			}
			return;
		}
		// Page 2 gives start 10, so entries 10 to 19 are shown.
		int start = (pageIdx - 1) * MaxBarCount;
		for (int k = 0; k < MaxBarCount; k++)
		{
			int num = start + k;
			if (num < allRankingTeams.Length)
			{
				teamBars[k].element = allRankingTeams[num];
				teamBars[k].gameObject.SetActive(true);
			}
			else
			{
				teamBars[k].element = default(DefenseRanking);
				teamBars[k].gameObject.SetActive(false);
			}
			teamBars[k].ChangeColor(false);
		}
		if (pageIdx == 1)
		{
			// On the first page the first slot is hidden, since that entry is the one topTeamBar
			// already displays.
			teamBars[0].gameObject.SetActive(false);
		}
		rankerBarRoot.repositionNow = true;
		rankerDragPanel.SetDragAmount(0f, 0f, false);
		// Reapplies the remembered selection so the chosen team stays highlighted when it appears
		// on the new page.
		SetSelectTeamBar(selectData);
	}

	private UIFocusableComponent currentFocusCom { get; set; }

	private void SetFocus()
	{
		if ((bool)currentFocusCom)
		{
			// Any existing focus component is handed the current list before a new one is created
			// and replaces the reference.
			currentFocusCom.SetParts(GetFocusObjList(), false);
		}
		currentFocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, base.gameObject);
	}

	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();
		list.Add(topTeamBar.gameObject);
		// teamBars also holds topTeamBar and myTeamBar, so the list covers the top, paged and own
		// bars, then the paging controls, buttons and member bars.
		list.AddRange(Array.ConvertAll(teamBars, (DefenseRankingTeamBar bar) => bar.gameObject));
		list.AddRange(pageInput.GetFocusObjList());
		list.Add(rewardButton);
		list.Add(closeButton);
		list.AddRange(memberBarList.ConvertAll((DefenseRankingMemberBar bar) => bar.gameObject));
		return list;
	}
}
