/*
 * Builder for a RankingMenuWindow, with a create step, setters that wire each ranking button, the
 * close button and the help book, and GetWindow to collect the result.
 */
namespace PvPRanking
{
    public interface IRankingMenuWindowBuilder
    {
        void CreateWindow();
        void SetPvPRankingButtonCommand();
        void SetGvGRankingButtonCommand();
        void SetLeagueRankingButtonCommand();
        void SetCloseButtonCommand();
        void SetHelpBookElement();

        RankingMenuWindow GetWindow();
    }
}
