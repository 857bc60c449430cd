/*
 * Loads rank-band item rewards and filters them by ranking mode. Each record is a minimum rank, a
 * maximum rank, an item id and an item count, with the ranking mode byte appended only from table
 * version 1.
 */
using System.Collections.Generic;


public class LeaguePvRankingRewardData : MasterData<LeaguePvRankingRewardElement>
{
	protected override void Create (FileDataInputStream dis, short version, int element_count)
	{
		LeaguePvRankingRewardElement[] elements = this.elements = new LeaguePvRankingRewardElement[element_count];

		for (int i = 0; i < element_count; ++i) {
			dis.seekElementAt (i);

			LeaguePvRankingRewardElement ele = elements [i] = new LeaguePvRankingRewardElement ();

			ele.reward_min_rank		= dis.readInt ();
			ele.reward_max_rank		= dis.readInt ();
			ele.reward_item_id		= dis.readInt ();
			ele.reward_item_num		= dis.readInt ();
            // The mode comes last, so records in older tables simply end earlier. Their
            // ranking_mode stays 0 (INVALID): findArray with WEEK or MONTH on such data returns an
            // empty array, while findArray(0) returns every record.
            if (version >= 1)
            {
                ele.ranking_mode = dis.readByte();
            }
		}
	}

    /// <summary>
    /// Scans in file order and returns a new array of the matches.
    /// </summary>
    public LeaguePvRankingRewardElement[] findArray(byte mode)
    {
        LeaguePvRankingRewardElement[] array = this.elements;
        List<LeaguePvRankingRewardElement> res = new List<LeaguePvRankingRewardElement>();
        for (int i = 0, max = array.Length; i < max; ++i)
        {
            if (array[i].ranking_mode == mode)
            {
                res.Add(array[i]);
            }
        }
        return res.ToArray();
    }
}

public class LeaguePvRankingRewardElement
{
    public enum RANKING_MODE : byte
    {
        INVALID,
        WEEK,
        MONTH,
    }

    public byte ranking_mode;
	public int reward_min_rank;
	public int reward_max_rank;
	public int reward_item_id;
	public int reward_item_num;

	public LeaguePvRankingRewardElement()
	{
		ranking_mode = 0;
		reward_min_rank = 0;
		reward_max_rank = 0;
		reward_item_id = 0;
		reward_item_num = 0;
	}
	
	public override string ToString()
	{
        // Prints the mode through RANKING_MODE, so 2 shows as MONTH.
        return string.Format("ranking_mode:{0} rank:({1}-{2}) item_id:{3} item_num:{4}\n",
            (RANKING_MODE)ranking_mode, reward_min_rank, reward_max_rank, reward_item_id, reward_item_num);
	}
}
