/*
 * Shows the result of a party battle room. Awake fills four fixed captions and sets focus. The
 * SetInfo coroutine picks a win, lose or draw frame from the winning team index. It hides the
 * point display for non-ranking rules, then requests room player details under a connect dialog.
 * It finds the local player's entry by player number and shows points from GetScore. The battle
 * list button hides this panel while the detail screen is open and shows it again on its callback;
 * close and back destroy it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PvResult : UiPanelControl
{
	[SerializeField]
	private UISprite resultSprite;

	[SerializeField]
	private UILabel resultTextLabel;

	[SerializeField]
	private UILabel getPointLabel;

	[SerializeField]
	private UISprite getPointFrameSprite;

	[SerializeField]
	private UILabel getPointTitleLabel;

	private PvpRoomDetailInfo myRoomDetailInfo;

	[SerializeField]
	private UILabel[] WordingLabels;

	protected override void Awake()
	{
		base.Awake();
		// WordingLabels needs at least four entries assigned in the inspector, or these lines
		// throw.
		this.WordingLabels[0].text = StringTable.GetStringTable(StringTable.TableData.PARTY_RESULT_WINTEXT);
		this.WordingLabels[1].text = StringTable.GetStringTable(StringTable.TableData.PARTY_RESULT_SECOND);
		this.WordingLabels[2].text = StringTable.GetStringTable(StringTable.TableData.PARTY_RESULT_BATTLELIST);
		this.WordingLabels[3].text = StringTable.GetStringTable(StringTable.TableData.PARTY_RESULT_RANKING);
		this.SetFocus();
	}

	public IEnumerator SetInfo(PvpRoomDetailInfo in_info, int myTeamIndex)
	{
		CommonUtilBase.CreateConnectDialog();
		this.myRoomDetailInfo = in_info;

		// Team index 0 takes one caption and any other index takes the other; it is used as a
		// prefix for the win or lose text only.
		string winStr = StringTable.GetStringTable((myTeamIndex == 0) ? StringTable.TableData.PARTY_RESULT_KNIGHT : StringTable.TableData.PARTY_RESULT_POUCH);
		int result = 0;
		if (this.myRoomDetailInfo.winTeamIndex == myTeamIndex)
		{
			this.resultSprite.spriteName = "PV_result_win_frame";
			this.resultTextLabel.text = winStr + StringTable.GetStringTable(StringTable.TableData.PARTY_RESULT_WIN);
			// Result codes used by GetScore: 0 win, 1 lose, 2 draw; only 0 doubles the points.
			result = 0;
		}
		else if (this.myRoomDetailInfo.winTeamIndex >= 0 && this.myRoomDetailInfo.winTeamIndex <= 1)
		{
			// A winning index of 0 or 1 that is not ours is a loss; any other value, such as -1,
			// falls to the draw branch, whose text has no team prefix.
			this.resultSprite.spriteName = "PV_result_lose_frame";
			this.resultTextLabel.text = winStr + StringTable.GetStringTable(StringTable.TableData.PARTY_RESULT_LOSE);
			result = 1;
		}
		else
		{
			this.resultSprite.spriteName = "PV_result_2nd_frame";
			this.resultTextLabel.text = StringTable.GetStringTable(StringTable.TableData.PARTY_RESULT_DRAW);
			result = 2;
		}

		if (!this.myRoomDetailInfo.rule.IsRankingRule())
		{
			// Only the point objects are hidden; the label text is still written below if an entry
			// is found.
			this.getPointLabel.gameObject.SetActive(false);
			this.getPointFrameSprite.gameObject.SetActive(false);
			this.getPointTitleLabel.gameObject.SetActive(false);
		}

		this.resultSprite.MakePixelPerfect();

		// Stays null when no entry matches, leaving the label with its prefab text; if several
		// entries match, the last one wins.
		PvpRoomPalyerInfo? myInfo = null;
		// The coroutine yields on the request so that the callback can fill myInfo before it is
		// read.
		yield return CommonApi.PvpGetRoomPlayerDetailStart(infos =>
		{
			foreach (PvpRoomPalyerInfo info in infos)
			{
				if (info.character_no == PlayerController.inst.fieldPlayer.playerNo)
				{
					myInfo = info;
				}
			}
		});

		if (myInfo.HasValue)
		{
			int point = this.GetScore(myInfo.Value, result);
			this.getPointLabel.text = point + "pt";
		}

		// The dialog is removed only when the coroutine runs to this line.
		CommonUtilBase.DeleteConnectDialog();
	}

	private int GetScore(PvpRoomPalyerInfo info, int result)
	{
		int score = 0;
		// A non-negative score from the server is used as is; a negative one means the points are
		// computed here.
		if (info.rankingScore >= 0)
		{
			score = info.rankingScore;
		}
		else if (myRoomDetailInfo.rule.IsSubjugation() || myRoomDetailInfo.rule == FieldVsRule.HOKO_ALLKILL_RANKING)
		{
			// Kill bonus tiers: 0–9 kills give 0, 10–19 give 30, 20–29 give 40, and 30 or more
			// give 50.
			int killRank = info.all_kill_count / 10;
			int killBonus;
			if (killRank == 0)
			{
				killBonus = 0;
			}
			else if (killRank == 1)
			{
				killBonus = 30;
			}
			else if (killRank == 2)
			{
				killBonus = 40;
			}
			else
			{
				killBonus = 50;
			}
			int killPoint = info.all_kill_count * 10;
			// Example: 12 kills and a score of 52 give 30 + 120 + (52−12)/10 = 4, so 154 in total,
			// or 308 on a win; the integer division truncates.
			int scorePoint = (info.score - info.all_kill_count) / 10;
			int total = killBonus + killPoint + scorePoint;
			score = (result == 0) ? total * 2 : total;
		}
		else
		{
			int killRank = info.all_kill_count / 10;
			int killBonus;
			if (killRank == 0)
			{
				killBonus = 0;
			}
			else if (killRank == 1)
			{
				killBonus = 30;
			}
			else if (killRank == 2)
			{
				killBonus = 40;
			}
			else
			{
				killBonus = 50;
			}
			int rulePoint;
			if (myRoomDetailInfo.rule == FieldVsRule.ENTRANCE_EXAM_RANKING)
			{
				// Example: 5 kills and a score of 2 give (5−2)*10 + 2*20 = 70 and no bonus, so 140
				// on a win.
				rulePoint = (info.all_kill_count - info.score) * 10 + info.score * 20;
			}
			else if (myRoomDetailInfo.rule == FieldVsRule.HOKO_RANKING)
			{
				rulePoint = info.all_kill_count * 10 + info.score * 40;
			}
			else
			{
				rulePoint = info.all_kill_count * 10;
			}
			score = (result != 0) ? killBonus + rulePoint : (killBonus + rulePoint) * 2;
		}
		return score;
	}

	public void WindowOnOff(bool in_switchFlag)
	{
		this.gameObject.SetActive(in_switchFlag);
	}

	public override void OnChildClick(GameObject component)
	{
		this.StartCoroutine(this.OnClickTask(component));
	}

	private IEnumerator OnClickTask(GameObject component)
	{
		string objName = component.name;
		if (objName != null)
		{
			if (objName == "CloseButton")
			{
				UnityEngine.Object.DestroyImmediate(this.gameObject);
			}
			else if (objName == "BattleListButton")
			{
				this.WindowOnOff(false);
				// The callback ignores res and always shows the panel again.
				PvResultDetail.Create(res => this.WindowOnOff(true), this.myRoomDetailInfo);
			}
		}
		// Nothing is awaited, so the coroutine finishes in the same frame.
		yield break;
	}

	public override void OnBackKey()
	{
		UnityEngine.Object.DestroyImmediate(this.gameObject);
	}

	private void SetFocus()
	{
		List<GameObject> list = new List<GameObject>();
		// Find searches only direct children, so both buttons must be immediate children with
		// these exact names.
		list.Add(this.transform.Find("CloseButton").gameObject);
		list.Add(this.transform.Find("BattleListButton").gameObject);
		UIFocusableComponent.CreateAndSetFocus(list.ToArray(), UIFocusableComponent.OperationMode.ButtonOnly, this.gameObject);
	}
}
