/*
 * Builder for a RankingWindow, with a create step, pull-down setup, the list fetcher and its
 * search, job, period and ranking-type settings, two back-button variants, a list refresh and a
 * pull-down disable, and GetWindow to collect the result.
 */
namespace PvPRanking
{
    public interface IRankingWindowBuilder
    {
        void CreateWindow();
        void InitPullDown();
        void SetRankingListAcquisition();
        void SetSearchType();
        void SetJobType();
        void SetPeriodType();
        void SetRankingType();
        void SetBackButtonCommand();
        void SetBackButtonCommandLeagueOnly();
        void UpdateRankingList();
        void DisableRankingTypePullDownButton();
        RankingWindow GetWindow();
    }
}
