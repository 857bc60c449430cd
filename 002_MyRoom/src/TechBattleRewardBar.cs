/*
 * Fills one reward row of a ranking list with a rank label and a reward label naming the item and
 * its count.
 */
using UnityEngine;

public class TechBattleRewardBar : MonoBehaviour
{
	[SerializeField]
	private UILabel m_RankLabel;

	[SerializeField]
	private UILabel m_RewardLabel;

	public void SetRewardInfo(TechnicalBattleRankingRewardElement.RankingReward reward)
	{
		// Equal bounds, such as 3 and 3, use the one-argument template; a range such as 4 to 10
		// passes both bounds.
		if (reward.minRank == reward.maxRank)
		{
			m_RankLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.MergeManualDesc_test_4518), reward.minRank);
		}
		else
		{
			m_RankLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.MergeManualDesc_test_4517), reward.minRank, reward.maxRank);
		}
		ItemElement itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(reward.itemId);
		m_RewardLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.FactoryMergeEvent_Option_XXX), itemElement.jpName, reward.itemCnt);
	}
}
