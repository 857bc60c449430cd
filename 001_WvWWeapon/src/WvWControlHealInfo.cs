//! 防衛戦：効果種別が「回復」の場合の追加情報
public class WvWControlHealInfo
{
    public WvWControlHealInfo(double heal_rate, double heal_rank_rate)
    {
        this.heal_rate = heal_rate;
        this.heal_rank_rate = heal_rank_rate;
    }

    private double heal_rate            ; // 回復量：量
    private double heal_rank_rate       ; // 回復量：ランク比

    public double HealRate
    {
        get
        {
            return heal_rate;
        }
    }

    public double HealRankRate
    {
        get
        {
            return heal_rank_rate;
		}
	}

    /// <summary>
    /// Computes use_crystal × HealRate × (1 + rank_id × HealRankRate), truncated toward zero. For
    /// example, 10 crystals, rate 2.0, rank 3 and rank rate 0.5 give 10 × 2 × 2.5 = 50.
    /// </summary>
    public int GetHealPoint(int rank_id, int use_crystal)
    {
        return (int)((double)use_crystal * HealRate * (1 + (double)rank_id * HealRankRate));
    }
	
}
