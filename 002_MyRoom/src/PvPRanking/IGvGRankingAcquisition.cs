/*
 * Extends IRankingListAcquisition with a period_type property that can be read and set.
 */
namespace PvPRanking
{
    public interface IGvGRankingAcquisition : IRankingListAcquisition
    {
        PeriodType period_type { get; set; }
    }
}
