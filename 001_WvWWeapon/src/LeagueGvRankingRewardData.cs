/*
 * Loads rank-band rewards that grant gp, each tagged with a ranking mode byte, and filters them by
 * that mode. Each record is read as the mode byte, the minimum rank, the maximum rank and the gp,
 * in that order.
 */
using System.Collections.Generic;


public class LeagueGvRankingRewardData : MasterData<LeagueGvRankingRewardElement>
{
	protected override void Create (FileDataInputStream dis, short version, int element_count)
	{
		LeagueGvRankingRewardElement[] elements = this.elements = new LeagueGvRankingRewardElement[element_count];

		for (int i = 0; i < element_count; ++i) {
			dis.seekElementAt (i);

			LeagueGvRankingRewardElement ele = elements [i] = new LeagueGvRankingRewardElement ();

			ele.ranking_mode		= dis.readByte ();
			ele.reward_min_rank		= dis.readInt ();
			ele.reward_max_rank		= dis.readInt ();
			ele.reward_gain_gp		= dis.readInt ();
		}
	}

    /// <summary>
    /// Scans in file order and returns a new array, which is empty when no record has the mode.
    /// Reading elements starts the lazy parse if it hasn't run yet.
    /// </summary>
    public LeagueGvRankingRewardElement[] findArray(byte mode)
    {
        LeagueGvRankingRewardElement[] array = this.elements;
        List<LeagueGvRankingRewardElement> res = new List<LeagueGvRankingRewardElement>();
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

public class LeagueGvRankingRewardElement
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
	public int reward_gain_gp;

	public LeagueGvRankingRewardElement()
	{
		ranking_mode = 0;
		reward_min_rank = 0;
		reward_max_rank = 0;
		reward_gain_gp = 0;
	}
	
	public override string ToString()
	{
        // The byte is cast to RANKING_MODE for printing, so 1 shows as WEEK and an unlisted value
        // such as 7 prints as the number.
        return string.Format("ranking_mode:{0} rank:({1}-{2}) gp:{3}\n",
            (RANKING_MODE)ranking_mode, reward_min_rank, reward_max_rank, reward_gain_gp);
	}
}
