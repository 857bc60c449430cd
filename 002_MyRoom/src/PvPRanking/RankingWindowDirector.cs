/*
 * Runs a ranking window builder's steps in a fixed order: create the window, set up the pull-downs
 * and data sources, apply the search, job, period and ranking types, and set the back button. The
 * list is then fetched once every filter is in place.
 */
namespace PvPRanking
{
    public class RankingWindowDirector
    {
        public RankingWindow Create(IRankingWindowBuilder builder)
        {
            builder.CreateWindow();
            builder.InitPullDown();
            builder.SetRankingListAcquisition();
            builder.SetSearchType();
            builder.SetJobType();
            builder.SetPeriodType();
            builder.SetRankingType();
            builder.SetBackButtonCommand();
            builder.UpdateRankingList();
            return builder.GetWindow();
        }

        public RankingWindow CreateLeagueOnly(IRankingWindowBuilder builder)
        {
            builder.CreateWindow();
            builder.InitPullDown();
            builder.SetRankingListAcquisition();
            builder.SetSearchType();
            builder.SetJobType();
            builder.SetPeriodType();
            builder.SetRankingType();
            builder.SetBackButtonCommandLeagueOnly();
            builder.UpdateRankingList();
            // Only this variant disables the ranking type pull-down button, and it does so after
            // the list has been updated.
            builder.DisableRankingTypePullDownButton();

            return builder.GetWindow();
        }
    }
}
