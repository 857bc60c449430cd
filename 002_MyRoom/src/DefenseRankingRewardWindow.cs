/*
 * Shows a panel that lists ranking rewards as bars stacked downward, or a no-reward message when
 * the list is empty. Awake sets the fixed texts and focus. Init stores the close callback and
 * builds the bars. The back key and a click on an object named "BackButton" both lead to
 * ClickBackButton, which runs the callback and destroys the panel. Init must run before the panel
 * closes, since ClickBackButton calls resultAction directly.
 */
using UnityEngine;

public class DefenseRankingRewardWindow : UiPanelControl 
{
	[SerializeField] private UnityEngine.Transform barRoot;

	[SerializeField] private UILabel labelTitle;

	[SerializeField] private UILabel labelNonReward;

	[SerializeField] private UILabel labelBackButton;

	private DefenseRankingRewardBar[] rewardBars { get; set; }
	private System.Action resultAction { get; set; }
	protected override void Awake()
	{
		base.Awake();
		labelTitle.text = StringTable.GetStringTable(StringTable.TableData.RAID_BOSS_RANKING_REWARD_INFO);
		
		labelNonReward.text = StringTable.GetStringTable(StringTable.TableData.RAID_BOSS_TEXT_NO_REWARD);
		// The back button is registered as the only focusable object and as the cancel target.
		SetFocus();
		
		labelBackButton.text = StringTable.GetStringTable(StringTable.TableData.CMN_DECISION);
	}

	public void Init(System.Action resultAction, DefenseRankingRewardElement[] rankingRewards)
	{
		this.resultAction = resultAction;

		CreateRewardBarList(rankingRewards);
	}

	private void CreateRewardBarList(DefenseRankingRewardElement[] rankingRewards)
	{
		GameObject obj = Resources.Load ("ForDisasterRanking/UI/ForDisasterRankingRewardBar") as GameObject;
		rewardBars = new DefenseRankingRewardBar[rankingRewards.Length];
		// y starts at 0 and drops by each bar's height after SetRewardInfo has resized that bar.
		// Bars with heights 40 and 60 sit at 0 and −40, and the next one would go at −100. Reading
		// barHeight before SetRewardInfo would overlap multi-line bars.
		float y = 0;
		for (int i = 0; i < rankingRewards.Length; ++i) {
			rewardBars[i] = CommonApiBase.CreatePreUI(obj, barRoot).GetComponent<DefenseRankingRewardBar>();

			var bar = rewardBars[i];
			bar.SetRewardInfo(rankingRewards[i]);

			bar.transform.SetLocalPosY(y);

			y -= bar.barHeight;
		}

		// An empty reward array leaves no bars and shows the no-reward label.
		if (rankingRewards.Length > 0) {
			labelNonReward.enabled = false;
		} else {
			labelNonReward.enabled = true;
		}

	}

	public override void OnBackKey()
	{
		ClickBackButton();
	}

	public override void OnChildClick(GameObject component) 
	{
		var targetName = component.name;
		if (targetName == null)
			return;

		// Only the object name "BackButton" is handled; clicks on other children are ignored.
		switch (targetName) {
			case "BackButton":
				ClickBackButton();
				break;
		}
	}

	private void ClickBackButton()
	{
		resultAction();
		// Destroy only takes effect at the end of the frame, so deactivating first hides the panel
		// at once.
		gameObject.SetActive(false);
		Destroy (gameObject);
	}

	private void SetFocus()
	{
		var ufComponent = UIFocusableComponent.CreateAndSetFocus (GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.VERTICAL, this.gameObject);
		ufComponent.SetCancelButtonChange (labelBackButton.transform.parent.gameObject);
	}

	private System.Collections.Generic.List<GameObject> GetFocusObjList()
	{
		var list = new System.Collections.Generic.List<GameObject>();
		// The label's parent object is used, because the focus and cancel handling act on the
		// button object that holds the label.
		list.Add (labelBackButton.transform.parent.gameObject);
		return list;
	}
}
