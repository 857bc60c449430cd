/*
 * Builds a dictionary of ranking reward rows keyed by id. Each row holds exactly five rank bands,
 * and each band is read as min rank, max rank, item id and item count.
 */
using Torrelix;
using UnityEngine;

public class TechnicalBattleRankingRewardData : DataDicAbstract<int, TechnicalBattleRankingRewardElement>
{
	public TechnicalBattleRankingRewardData() : base() {}

    public override bool Create(byte[] bytes)
    {
        return Create(bytes, ReadKey, ReadElement, KeyGet);
    }

    int KeyGet(TechnicalBattleRankingRewardElement element) { return element.id; }

    int ReadKey(BinaryStreamReader reader)
    {
        return reader.ReadInt();
    }

    TechnicalBattleRankingRewardElement ReadElement(BinaryStreamReader reader)
    {
        TechnicalBattleRankingRewardElement element = new TechnicalBattleRankingRewardElement();

        element.id = reader.ReadInt();
        // The loop count must match the five-slot array made in the element constructor.
        for (int i = 0; i < 5; ++i)
        {
            // RankingReward is a struct, so writing through the array index updates the stored
            // slot in place.
            element.rewardList[i].minRank = reader.ReadInt();
            element.rewardList[i].maxRank = reader.ReadInt();
            element.rewardList[i].itemId = reader.ReadInt();
            element.rewardList[i].itemCnt = reader.ReadInt();     
        }     
        return element;
    }
    
	public TechnicalBattleRankingRewardElement find(int id)
	{
		return FindInternal(id);
	}
}

public class TechnicalBattleRankingRewardElement 
{
	public int id;
    /// <summary>
    /// One rank band and the item it grants.
    /// </summary>
    public struct RankingReward
	{
		public int minRank;
		public int maxRank;
        public int itemId;
		public int itemCnt;
	}

	public RankingReward[] rewardList;

	public TechnicalBattleRankingRewardElement()
	{
		// Always five bands, filled in stream order by ReadElement.
		rewardList = new RankingReward[5];

	}
}
