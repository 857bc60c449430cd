/*
 * Fills one reward row's two labels, one with the rank or rank range (or battle point target) and
 * one with the reward item's name and count from the global item data.
 */
using UnityEngine;

public class OfficialPvRewardItemBar : MonoBehaviour
{
	public void SetInfo(OfficialPvElement.RankingReward rank_reward)
	{
		// Equal limits mean a single rank, such as 3 and 3, shown with one value; limits of 1 and
		// 10 use the range format with both.
		if (rank_reward.lank_upper_limit == rank_reward.lank_lower_limit)
		{
			this.TargetRankLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.STR_TEXT_IF_RANKING_16), rank_reward.lank_upper_limit);
		}
		else
		{
			this.TargetRankLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.STR_TEXT_IF_RANKING_17), rank_reward.lank_upper_limit, rank_reward.lank_lower_limit);
		}
		ItemElement itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(rank_reward.reward_item_no);
		this.ItemNameLabel.text = itemElement.jpName + " x " + rank_reward.reward_item_num;
	}

	public void SetInfo(OfficialPvElement.BattlePointReward point_reward)
	{
		// Needs 500 points to show as "500P".
		this.TargetRankLabel.text = point_reward.need_battle_point + "P";
		ItemElement itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(point_reward.reward_item_no);
		this.ItemNameLabel.text = itemElement.jpName + " x " + point_reward.reward_item_num;
	}

	/// <summary>
	/// Both labels are set in the inspector and overwritten by each SetInfo call.
	/// </summary>
	[SerializeField]
	private UILabel TargetRankLabel;

	[SerializeField]
	private UILabel ItemNameLabel;
}
