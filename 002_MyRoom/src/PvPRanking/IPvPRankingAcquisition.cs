/*
 * Carries the same three settable filters as the league fetcher, on top of the shared ranking-list
 * contract.
 */
namespace PvPRanking
{
    public interface IPvPRankingAcquisition : IRankingListAcquisition
    {
        SearchType search_type { get; set; }
        int job_id { get; set; }
        PeriodType period_type { get; set; }
    }
}
