/*
 * Fills one ranking-reward row with its rank text and one line per reward item, then makes the
 * background taller to fit. Awake stores the background's starting y scale as the one-line height.
 * SetRewardInfo must run after Awake, because each extra line is added on top of that stored
 * height.
 */
using UnityEngine;

public class DefenseRankingRewardBar : MonoBehaviour
{
    [SerializeField] UISprite _background;
	private UISprite background { get { return _background; } }

    [SerializeField] UILabel _rankLabel;
	private UILabel rankLabel { get { return _rankLabel; } }

	[SerializeField] UILabel _rewardLabel;
	private UILabel rewardLabel { get { return _rewardLabel; } }

	/// <summary>
	/// The reward label's y scale is used as the height of one text line.
	/// </summary>
	private float labelHeight { get { return rewardLabel.transform.localScale.y; } }
	private float defaultHeight { get; set; }
	public float barHeight
	{
		get {
			return background.transform.localScale.y;
		} 
		set {
			background.transform.SetLocalScaleY(value);
		}
	}

	void Awake()
	{
		defaultHeight = barHeight;
	}
	public void SetRewardInfo(DefenseRankingRewardElement reward)
	{

		// Equal bounds use the single-rank format (3..3 gives one number); otherwise the range
		// format gets both bounds (1..10).
		if (reward.reward_min_rank == reward.reward_max_rank) {
			rankLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.RANKING_ONE_RANK), reward.reward_min_rank);
		} else {
			rankLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.RANKING_SOME_RANK), reward.reward_min_rank, reward.reward_max_rank);
		}
		int i = 0;
		var str = new System.Text.StringBuilder();
		for (int j = 0; j < reward.item.Length; ++j) {
			// An item id of 0 marks an empty slot: it adds no line and is not counted in i.
			if (reward.item[j] == 0)
				continue;
			
			++i;
			var item_data = GlobalResources.GLOBAL_RESOURCES.itemData.find (reward.item [j]);
			if (i > 1) {
				str.AppendLine();
			}
			str.AppendFormat(StringTable.GetStringTable(StringTable.TableData.RAID_BOSS_RANKING_REWARD_TEXT), item_data.jpName, reward.item_num[j]);
		}

		rewardLabel.text = str.ToString ();
		if (i > 1) {
			// Each line after the first adds one label height: with three items, i is 3 and the
			// bar grows by 2 × labelHeight. With zero or one item, the height is left as it is.
			float height = labelHeight * (i - 1);
			barHeight = defaultHeight + height;
		}
	}
}
