/*
 * Loads league ranking rewards, each keyed by a league mode and a ranking mode. Each also carries
 * a rank band, up to three item id and count pairs, and shop coin and gacha ticket amounts.
 * findArray picks the rows that match both modes. Unlike the sibling tables, this one stores the
 * mode bytes as enums as soon as they are read.
 */
using System.Collections.Generic;

public class LeagueRankingRewardData : MasterData<LeagueRankingRewardElement>
{
	protected override void Create (FileDataInputStream dis, short version, int element_count)
	{
		LeagueRankingRewardElement[] elements = this.elements = new LeagueRankingRewardElement[element_count];

		for (int i = 0; i < element_count; ++i) {
			dis.seekElementAt (i);

			LeagueRankingRewardElement ele = elements [i] = new LeagueRankingRewardElement ();

			// The bytes are cast without checks, so a byte outside the enum, such as 5, is kept as
			// an unnamed enum value and matches no findArray call made with named modes.
			ele.league_mode					= (LeagueRankingRewardElement.LEAGUE_MODE)dis.readByte ();
			ele.ranking_mode				= (LeagueRankingRewardElement.RANKING_MODE)dis.readByte ();
			ele.reward_min_rank				= dis.readInt ();
			ele.reward_max_rank				= dis.readInt ();
			ele.reward_item1_id				= dis.readInt ();
			ele.reward_item1_num			= dis.readInt ();
			ele.reward_item2_id				= dis.readInt ();
			ele.reward_item2_num			= dis.readInt ();
			ele.reward_item3_id				= dis.readInt ();
			ele.reward_item3_num			= dis.readInt ();
			ele.shop_coin					= dis.readInt ();
            ele.gacha_ticket                = dis.readInt();
		}
	}

    /// <summary>
    /// Both modes must match; for example, RANK with FEATURE returns only rows whose bytes were 1
    /// and 2. A null array, as when no bytes were set, yields an empty array rather than null.
    /// </summary>
    public LeagueRankingRewardElement[] findArray(LeagueRankingRewardElement.LEAGUE_MODE league_mode, LeagueRankingRewardElement.RANKING_MODE ranking_mode)
    {
        LeagueRankingRewardElement[] array = this.elements;
        List<LeagueRankingRewardElement> res = new List<LeagueRankingRewardElement>();
        if (array != null)
        {
            for (int i = 0, max = array.Length; i < max; ++i)
            {
                if (array[i].league_mode == league_mode && array[i].ranking_mode == ranking_mode)
                {
                    res.Add(array[i]);
                }
            }
        }
        return res.ToArray();
    }
}

public class LeagueRankingRewardElement
{
	public enum LEAGUE_MODE : byte
	{
		INVALID,
		RANK,
	}

	public enum RANKING_MODE : byte
	{
		INVALID,
		TOTAL,
		FEATURE,
	}

	public LEAGUE_MODE league_mode;
	public RANKING_MODE ranking_mode;
	public int reward_min_rank;
	public int reward_max_rank;
	public int reward_item1_id;
	public int reward_item1_num;
	public int reward_item2_id;
	public int reward_item2_num;
	public int reward_item3_id;
	public int reward_item3_num;
	public int shop_coin;
    public int gacha_ticket;

	public LeagueRankingRewardElement()
	{
		league_mode = LEAGUE_MODE.INVALID;
		ranking_mode = RANKING_MODE.INVALID;
		reward_min_rank = 0;
		reward_max_rank = 0;
		reward_item1_id = 0;
		reward_item1_num = 0; 
		reward_item2_id = 0; 
		reward_item2_num = 0; 
		reward_item3_id = 0; 
		reward_item3_num = 0; 
		shop_coin = 0;
        gacha_ticket = 0;
	}
	
	public override string ToString()
	{
        // The rank band prints as (min-max) and each item as (id x count), for example
        // item1:(100x3).
        return string.Format("league_mode:{0} ranking_mode:{1} rank:({2}-{3}) item1:({4}x{5}) item2:({6}x{7}) item3:({8}x{9}) shop_coin:{10} gacha_ticket:{11}",
			league_mode, ranking_mode, reward_min_rank, reward_max_rank, reward_item1_id, reward_item1_num, reward_item2_id, reward_item2_num, 
			reward_item3_id, reward_item3_num, shop_coin, gacha_ticket);
	}
}
