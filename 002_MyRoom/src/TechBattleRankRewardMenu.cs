/*
 * Shows the ranking rewards for one technical battle element. Create instantiates the panel prefab
 * under the UI root, resets its z position, looks up that element's ranking rewards by id, builds
 * the title and one bar per reward entry, and then stores the back callback. Pressing the back key
 * or clicking the child named BackButton reports WindowResult.Back through that callback and
 * destroys the panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// ランキング報酬画面
public class TechBattleRankRewardMenu : UiPanelControl
{
	[SerializeField] ScrollBarPanel_lambda barPanel = null;
	[SerializeField] UILabel labelTitle = null;
	[SerializeField] UILabel labelNonReward = null;
	[SerializeField] UILabel labelBackButton = null;
	List<TechBattleRewardBar> barList = null;
	UIFocusableComponent m_FocusCom;
	/// <summary>
	/// Receives WindowResult.Back when the panel closes; Create assigns it only after the title and
	/// bars are built.
	/// </summary>
	public Action<GameConstants.WindowResult> BackFunc { get; set; }

	protected override void Awake()
	{
		base.Awake();
		labelBackButton.text = StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_1);
		labelNonReward.text = StringTable.GetStringTable(StringTable.TableData.TECH_BATTLE_RANKING_REARD_LABEL_NON_REWARD);
		SetFocus();
	}

	public static TechBattleRankRewardMenu Create(Action<GameConstants.WindowResult> backFunc, TechnicalBattleElement ele, bool isLastWeek)
	{
		// ランキング報酬画面を開く
		TechBattleRankRewardMenu menu =
			CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH,
								   "Menu/TechBattle/TechBattleRankRewardMenu",
								   true).GetComponent<TechBattleRankRewardMenu>();
		// z値を変更
		menu.transform.SetLocalPosZ(0.0f);
		// リスト作成用の表示する報酬リストを取得
		TechnicalBattleRankingRewardElement rankingReward = GlobalResources.GLOBAL_RESOURCES.technicalBattleRankingRewardData.find(ele.id);
		// 上のタイトルを作成
		menu.SetTitleText(ele);
		// リストを作成
		menu.CreateRewardBarList(rankingReward);
		// バックファンク設定
		menu.BackFunc = backFunc;
		return menu;
	}

	/// <summary>報酬バリスト作成</summary>
	void CreateRewardBarList(TechnicalBattleRankingRewardElement rankingReward)
	{
		// 表示するバーの数
		int barPos = 0;
		if (rankingReward != null)
		{
			// Counts leading entries until the first one whose minRank is zero or less, which ends
			// the list; break skips the loop's increment, so barPos equals that entry's index. For
			// minRanks 1, 11, 0 this yields 2 bars.
			for (int i = 0; i < rankingReward.rewardList.Length; ++i, ++barPos)
			{
				if (rankingReward.rewardList[i].minRank <= 0)
				{
					break;
				}
			}
		}
		// A missing reward element, or a first entry with minRank of zero or less, shows the
		// no-reward label and creates no bars.
		if (barPos <= 0)
		{
			labelNonReward.enabled = true;
			return;
		}
		// Each bar's index maps directly into rewardList, and the created bars are kept in
		// barList.
		barPanel.CreateAndSetBar<TechBattleRewardBar>((bar, index) =>
		{
			bar.SetRewardInfo(rankingReward.rewardList[index]);
		}, list =>
		{
			barList = list;
		}, barPos, "Menu/TechBattle/TechBattleRewardBar");
	}

	/// <summary>タイトルにルール名変更</summary>
	void SetTitleText(TechnicalBattleElement ele)
	{
		TechnicalBattleElement.Course course = (TechnicalBattleElement.Course)ele.course;
		TechnicalBattleElement.Type type = (TechnicalBattleElement.Type)ele.type;
		// タイトル文書変更
		labelTitle.text = TechBattleManager.GetCourseNameText(course)
			+ StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_3275)
			+ TechBattleManager.GetRuleNameText(type)
			+ StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_2744)
			+ ele.name;
	}

	public override void OnBackKey()
	{
		ClickBackButton();
	}

	public override void OnChildClick(GameObject component)
	{
		if (component.name != "BackButton")
			return;
		ClickBackButton();
	}

	void ClickBackButton()
	{
		BackFunc(GameConstants.WindowResult.Back);
		this.gameObject.SetActive(false);
		Destroy(this.gameObject);
	}

	/// <summary> フォーカス設定関連 </summary>
	void SetFocus()
	{
		// The back button is the only focusable object and is also set as the cancel target.
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, this.gameObject);
		m_FocusCom.SetCancelButtonChange(labelBackButton.transform.parent.gameObject);
	}
	List<GameObject> GetFocusObjList()
	{
		List<GameObject> focusObjList = new List<GameObject>();
		focusObjList.Add(labelBackButton.transform.parent.gameObject/* 戻るボタン */);
		return focusObjList;
	}
}
