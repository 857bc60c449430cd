/*
 * Drives the result window of a defense mode: it shows the rank, the score breakdown, the rewards
 * and a paged ranking list, and toggles between display pages. Awake fills the fixed labels, wires
 * the buttons, builds a pool of ten ranking bars, hooks the page control and sets the initial
 * focus. The owner then pushes data through SetElement, SetResult, SetRanking and SetMyBestScore.
 * SetRanking needs Awake to have run first, because paging writes into the pooled bars. Closing by
 * button or back key only raises onClickClose, and the owner reacts to it.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.Events;

public class DefenseRewardWindow : UiPanelControl
{
	/// <summary>
	/// Parameterless UnityEvent subclass, so that listeners can subscribe to close clicks through a
	/// concrete type.
	/// </summary>
	public class ClickEvent : UnityEvent
	{
	}

	/// <summary>
	/// Size of the bar pool and the number of rows per ranking page. SetRanking and
	/// UpdateRankingPage write the page size as the literal 10, which equals this value, so change
	/// both together.
	/// </summary>
	private const int MaxBarCount = 10;

	private const string TeamScoreBarPrefabPath = "Prefab/UI_Parts/W_DefenseRewardTeamScoreBar";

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

	private UILabel switchButtonLabel
	{
		get
		{
			return _switchButtonLabel;
		}
	}

	private UILabel rankLabel
	{
		get
		{
			return _rankLabel;
		}
	}

	private UILabel scoreLabel
	{
		get
		{
			return _scoreLabel;
		}
	}

	private UILabel scoreValueLabel
	{
		get
		{
			return _scoreValueLabel;
		}
	}

	private UILabel rewardLabel
	{
		get
		{
			return _rewardLabel;
		}
	}

	private UILabel rewardValueLabel
	{
		get
		{
			return _rewardValueLabel;
		}
	}

	private UILabel sumLabel
	{
		get
		{
			return _sumLabel;
		}
	}

	private UILabel sumValueLabel
	{
		get
		{
			return _sumValueLabel;
		}
	}

	private UILabel defenseNameLabel
	{
		get
		{
			return _defenseNameLabel;
		}
	}

	private GameObject closeButton
	{
		get
		{
			return _closeButton;
		}
	}

	private GameObject switchButton
	{
		get
		{
			return _switchButton;
		}
	}

	private UISprite rankSprite
	{
		get
		{
			return _rankSprite;
		}
	}

	private GameObject[] dispPages
	{
		get
		{
			return _dispPages;
		}
	}

	private UIGrid subScoreRoot
	{
		get
		{
			return _subScoreRoot;
		}
	}

	private DefenseRewardScoreBar baseScoreBar
	{
		get
		{
			return _baseScoreBar;
		}
	}

	private DefenseRewardTeamScoreBar myBestTeamRankBar
	{
		get
		{
			return _myBestTeamRankBar;
		}
	}

	private DefenseRewardTeamScoreBar topTeamRankBar
	{
		get
		{
			return _topTeamRankBar;
		}
	}

	private UIGrid rankBarRoot
	{
		get
		{
			return _rankBarRoot;
		}
	}

	private UIDraggablePanel rankDragPanel
	{
		get
		{
			return _rankDragPanel;
		}
	}

	private BarPageControl rankPageInput
	{
		get
		{
			return _rankPageInput;
		}
	}

	/// <summary>
	/// Pool created once by CreateTeamBar and refilled in place on every page change instead of
	/// being rebuilt.
	/// </summary>
	private DefenseRewardTeamScoreBar[] rankingBars { get; set; }

	/// <summary>
	/// Full ranking list from SetRanking. It stays null until then, and UpdateRankingPage treats
	/// null the same as an empty list.
	/// </summary>
	private DefenseRanking[] allRankings { get; set; }

	public ClickEvent onClickClose
	{
		get
		{
			return _onClickClose;
		}
	}

	/// <summary>
	/// Index into dispPages. It starts at 0, the reward page, and SwitchDispPage cycles it.
	/// </summary>
	private int currentPageIndex { get; set; }

	[SerializeField]
	private UILabel _leftTitleLabel;
	[SerializeField]
	private UILabel _rightTitleLabel;
	[SerializeField]
	private UILabel _closeButtonLabel;
	[SerializeField]
	private UILabel _switchButtonLabel;
	[SerializeField]
	private UILabel _rankLabel;
	[SerializeField]
	private UILabel _scoreLabel;
	[SerializeField]
	private UILabel _scoreValueLabel;
	[SerializeField]
	private UILabel _rewardLabel;
	[SerializeField]
	private UILabel _rewardValueLabel;
	[SerializeField]
	private UILabel _sumLabel;
	[SerializeField]
	private UILabel _sumValueLabel;
	[SerializeField]
	private UILabel _defenseNameLabel;
	[SerializeField]
	private GameObject _closeButton;
	[SerializeField]
	private GameObject _switchButton;
	[SerializeField]
	private UISprite _rankSprite;
	[SerializeField]
	private GameObject[] _dispPages;
	[SerializeField]
	private UIGrid _subScoreRoot;
	[SerializeField]
	private DefenseRewardScoreBar _baseScoreBar;
	[SerializeField]
	private DefenseRewardTeamScoreBar _myBestTeamRankBar;
	[SerializeField]
	private DefenseRewardTeamScoreBar _topTeamRankBar;
	[SerializeField]
	private UIGrid _rankBarRoot;
	[SerializeField]
	private UIDraggablePanel _rankDragPanel;
	[SerializeField]
	private BarPageControl _rankPageInput;

	/// <summary>
	/// Built at field initialization so that Awake can bind the close button to its Invoke and so
	/// that the owner may subscribe at any time.
	/// </summary>
	private ClickEvent _onClickClose = new ClickEvent();

	/// <summary>
	/// Order matters here: the bars must exist before the page control can call UpdateRankingPage,
	/// and focus is set last because its list includes the page control's objects.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		leftTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.Df_ResultTitle);
		rankLabel.text = StringTable.GetStringTable(StringTable.TableData.Df_Rank);
		scoreLabel.text = StringTable.GetStringTable(StringTable.TableData.Df_Score);
		rewardLabel.text = StringTable.GetStringTable(StringTable.TableData.Df_Reward);
		sumLabel.text = StringTable.GetStringTable(StringTable.TableData.Df_Sum);
		closeButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.Close);
		switchButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.Df_SwitchDisp);
		// The close button does nothing itself; it forwards the click to whoever listens on
		// onClickClose.
		closeButton.AddComponent<UiDelegateComponent>().OnClickEvent += onClickClose.Invoke;
		CreateTeamBar();
		switchButton.AddComponent<UiDelegateComponent>().OnClickEvent += SwitchDispPage;
		// The page control calls back with a 1-based page number, which UpdateRankingPage converts
		// to a row offset.
		rankPageInput.UpdateFunc = UpdateRankingPage;
		SetFocus();
	}

	/// <summary>
	/// The back key behaves exactly like the close button.
	/// </summary>
	public override void OnBackKey()
	{
		onClickClose.Invoke();
	}

	/// <summary>
	/// Loads the bar prefab once, instantiates MaxBarCount copies under rankBarRoot and hides each
	/// one until a page assigns it an entry.
	/// </summary>
	private void CreateTeamBar()
	{
		GameObject original = Resources.Load(TeamScoreBarPrefabPath) as GameObject;
		rankingBars = new DefenseRewardTeamScoreBar[MaxBarCount];
		for (int i = 0; i < MaxBarCount; i++)
		{
			rankingBars[i] = CommonApiBase.CreatePreUI(original, rankBarRoot.transform).GetComponent<DefenseRewardTeamScoreBar>();
			rankingBars[i].gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// A null element clears the name instead of leaving the previous one.
	/// </summary>
	public void SetElement(DefenseElement element)
	{
		if (element == null)
		{
			defenseNameLabel.text = string.Empty;
		}
		else
		{
			defenseNameLabel.text = element.name;
		}
	}

	/// <summary>
	/// Fills the reward page: rank sprite, reward text, base score and one extra bar per cleared
	/// mission. A mission is skipped if it was not cleared, if its data is not found or if the data
	/// is flagged isDisableDispType.
	/// </summary>
	public void SetResult(DefenseResult result)
	{
		// The integer rank is cast to the enum; a value outside the listed ranks yields an empty
		// sprite name.
		rankSprite.spriteName = GetRankSpriteName((DefenseRewardElement.Rank)result.rank);
		rewardValueLabel.text = GetRewartText(result);
		baseScoreBar.SetLabel(StringTable.GetStringTable(StringTable.TableData.Df_BaseScore), result.baseScore.ToString());
		GameObject original = Resources.Load("Prefab/UI_Parts/W_DefenseRewardScoreBar") as GameObject;
		for (int missionIdx = 0; missionIdx < result.missionS.Length; missionIdx++)
		{
			DefenseResult.Mission mission = result.missionS[missionIdx];
			if (!mission.clear)
			{
				continue;
			}
			DefenseMissionElement defenseMissionElement = GlobalResources.GLOBAL_RESOURCES.defenseMissionData.find(mission.id);
			if (defenseMissionElement != null && !defenseMissionElement.isDisableDispType)
			{
				DefenseRewardScoreBar component = CommonApiBase.CreatePreUI(original, subScoreRoot.transform).GetComponent<DefenseRewardScoreBar>();
				component.SetLabel(defenseMissionElement.name, mission.score.ToString());
			}
		}
		// The grid is repositioned after all mission bars are added so that they are laid out in
		// one pass.
		subScoreRoot.Reposition();
		// The total score is written to both the sum label and the score label.
		sumValueLabel.text = result.score.ToString();
		scoreValueLabel.text = result.score.ToString();
	}

	/// <summary>
	/// Stores the list, shows the first entry in the top-team bar (a default entry if the list is
	/// empty) and resets paging to page 1, which shows entries 0–9.
	/// </summary>
	public void SetRanking(DefenseRanking[] ranking)
	{
		allRankings = ranking;
		topTeamRankBar.element = ((ranking.Length <= 0) ? default(DefenseRanking) : ranking[0]);
		rankPageInput.NowPage = 1;
		rankPageInput.CalcMaxPage(allRankings.Length, 10);
		UpdateRankingPage(rankPageInput.NowPage);
		// Reapplies the current display page so that the page visibility and the right-hand title
		// match.
		ChangeDispPage(currentPageIndex);
	}

	/// <summary>
	/// The value shown is the ranking score if it is positive, otherwise the fallback. For example,
	/// a score of 0 with bestScore 1200 shows 1200, and a score of 850 shows 850.
	/// </summary>
	public void SetMyBestScore(DefenseRanking myScore, int bestScore)
	{
		myBestTeamRankBar.element = myScore;
		DefenseRewardTeamScoreBar defenseRewardTeamScoreBar = myBestTeamRankBar;
		int bestScore2;
		if (myScore.score > 0)
		{
			bestScore2 = myScore.score;
		}
		else
		{
			bestScore2 = bestScore;
		}
		defenseRewardTeamScoreBar.SetBestLabel(bestScore2);
	}

	/// <summary>
	/// Wraps around: with three pages the index goes 0, 1, 2, 0.
	/// </summary>
	private void SwitchDispPage()
	{
		currentPageIndex++;
		if (currentPageIndex >= dispPages.Length)
		{
			currentPageIndex = 0;
		}
		ChangeDispPage(currentPageIndex);
	}

	/// <summary>
	/// Activates only the chosen page. Index 0 gets the reward title and every other index gets the
	/// ranking title.
	/// </summary>
	private void ChangeDispPage(int pageIndex)
	{
		for (int i = 0; i < dispPages.Length; i++)
		{
			dispPages[i].SetActive(i == pageIndex);
		}
		if (pageIndex != 0)
		{
			rightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.Df_Ranking);
			return;
		}
		rightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.Df_RewardTitle);
	}

	/// <summary>
	/// Maps a 1-based page onto the pooled bars. For example, with 25 rankings, page 3 gives
	/// pageStart 20: bars 0–4 show entries 20–24, and bars 5–9 are cleared to default and hidden.
	/// </summary>
	private void UpdateRankingPage(int pageIdx)
	{
		if (allRankings == null || allRankings.Length == 0)
		{
			for (int i = 0; i < MaxBarCount; i++)
			{
				rankingBars[i].element = default(DefenseRanking);
				rankingBars[i].gameObject.SetActive(false);
			}
		}
		else
		{
			int pageStart = (pageIdx - 1) * 10;
			for (int barIdx = 0; barIdx < MaxBarCount; barIdx++)
			{
				int rankingIdx = pageStart + barIdx;
				if (rankingIdx < allRankings.Length)
				{
					rankingBars[barIdx].element = allRankings[rankingIdx];
					rankingBars[barIdx].gameObject.SetActive(true);
				}
				else
				{
					rankingBars[barIdx].element = default(DefenseRanking);
					rankingBars[barIdx].gameObject.SetActive(false);
				}
			}
		}
		// After refilling, the bars are laid out again and the drag panel scrolls back to its
		// start, so a new page never opens mid-scroll.
		rankBarRoot.Reposition();
		rankDragPanel.SetDragAmount(0f, 0f, false);
	}

	/// <summary>
	/// Maps each rank to its sprite name; any other value gives an empty name.
	/// </summary>
	private static string GetRankSpriteName(DefenseRewardElement.Rank rank)
	{
		switch (rank)
		{
		case DefenseRewardElement.Rank.F:
			return "P_W_130122_Fgen";
		case DefenseRewardElement.Rank.E:
			return "P_W_130122_Egen";
		case DefenseRewardElement.Rank.D:
			return "P_W_130122_Dgen";
		case DefenseRewardElement.Rank.C:
			return "P_W_130122_Cgen";
		case DefenseRewardElement.Rank.B:
			return "T_W_130122_Bgen";
		case DefenseRewardElement.Rank.A:
			return "P_W_130122_Agen";
		case DefenseRewardElement.Rank.S:
			return "P_W_130122_Sgen";
		case DefenseRewardElement.Rank.SS:
			return "P_W_130122_SSgen";
		case DefenseRewardElement.Rank.SSS:
			return "P_W_130122_SSSgen";
		default:
			return string.Empty;
		}
	}

	/// <summary>
	/// Builds the reward text. It starts with two experience lines, each an amount followed by a
	/// table suffix. Items follow, grouped into bag, garage and mail sections. The garage and mail
	/// sections are each introduced by their own reason line. Empty sections are omitted.
	/// </summary>
	private static string GetRewartText(DefenseResult result)
	{
		StringBuilder stringBuilder = new StringBuilder();
		StringBuilder stringBuilder2 = new StringBuilder();
		StringBuilder stringBuilder3 = new StringBuilder();
		StringBuilder stringBuilder4 = new StringBuilder();
		stringBuilder.Append(result.reward_exp);
		stringBuilder.AppendLine(string.Format(StringTable.GetStringTable(StringTable.TableData.Df_RewardPExp), new object[0]));
		stringBuilder.Append(result.reward_jexp);
		stringBuilder.AppendLine(string.Format(StringTable.GetStringTable(StringTable.TableData.Df_RewardCExp), new object[0]));
		// An item is listed once in each section whose flag it has set, so one item can appear
		// under more than one heading.
		for (int i = 0; i < result.reward_itemS.Length; i++)
		{
			DefenseResult.RewardItem rewardItem = result.reward_itemS[i];
			// Entries with id 0 are skipped and add no line.
			if (rewardItem.id == 0)
			{
				continue;
			}
			ItemElement itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(rewardItem.id);
			if (rewardItem.sendBag)
			{
				stringBuilder2.AppendLine(string.Format(StringTable.GetStringTable(StringTable.TableData.DF_RwardItemStatus), itemElement.jpName, rewardItem.cnt));
			}
			if (rewardItem.sendGarage)
			{
				stringBuilder3.AppendLine(string.Format(StringTable.GetStringTable(StringTable.TableData.DF_RwardItemStatus), itemElement.jpName, rewardItem.cnt));
			}
			if (rewardItem.sendMail)
			{
				stringBuilder4.AppendLine(string.Format(StringTable.GetStringTable(StringTable.TableData.DF_RwardItemStatus), itemElement.jpName, rewardItem.cnt));
			}
		}
		// Each non-empty section is separated from the text before it by a blank line.
		if (stringBuilder2.Length > 0)
		{
			stringBuilder.AppendLine();
			stringBuilder.Append(stringBuilder2.ToString());
		}
		if (stringBuilder3.Length > 0)
		{
			stringBuilder.AppendLine();
			stringBuilder.AppendLine(string.Format(StringTable.GetStringTable(StringTable.TableData.DF_ItemGetErrorReason_Bag), new object[0])).AppendLine();
			stringBuilder.Append(stringBuilder3.ToString());
		}
		if (stringBuilder4.Length > 0)
		{
			stringBuilder.AppendLine();
			stringBuilder.AppendLine(string.Format(StringTable.GetStringTable(StringTable.TableData.DF_ItemGetErrorReason_Mail), new object[0])).AppendLine();
			stringBuilder.Append(stringBuilder4.ToString());
		}
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Registers the focusable objects on this window and selects the close button first.
	/// </summary>
	private void SetFocus()
	{
		UIFocusableComponent uIFocusableComponent = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, base.gameObject);
		uIFocusableComponent.SelectObject(closeButton, false);
	}

	/// <summary>
	/// List order sets the focus order: the close button, then the page control's own objects, then
	/// the switch button.
	/// </summary>
	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();
		list.Add(closeButton);
		list.AddRange(rankPageInput.GetFocusObjList());
		list.Add(switchButton);
		return list;
	}
}
