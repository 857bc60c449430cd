/*
 * Provides the steps RankingWindowDirector calls to set up a ranking window. The search, job and
 * period types come from the window's own defaults, while the ranking type is the one given to the
 * constructor. The ranking data objects are read from the factory's operations, so those objects
 * must exist before SetRankingListAcquisition runs. There are two back commands: one reopens the
 * ranking menu, and the other ends the flow through finished.
 */
namespace PvPRanking
{
    public class RankingWindowBuilder : IRankingWindowBuilder
    {
        private RankingWindow m_window;
        private UIFactory m_factory;
        private RankingType m_default_ranking_type;

        public RankingWindowBuilder(UIFactory factory, RankingType default_ranking_type)
        {
            m_factory = factory;
            m_default_ranking_type = default_ranking_type;
        }

        public void CreateWindow() { m_window = RankingWindow.Create(); }

        public void InitPullDown() { m_window.InitPullDown(); }

        public void SetRankingListAcquisition()
        {
            IPvPRankingAcquisition p = m_factory.operations.pvp_ranking_acquisition;
            IGvGRankingAcquisition g = m_factory.operations.gvg_ranking_acquisition;
            ILeagueRankingAcquisition l = m_factory.operations.league_ranking_acquisition;
            m_window.SetRankingListAcquisition(p, g, l);
        }

        /// <summary>
        /// Reads the default from the window and applies it through the setter, so the setter's
        /// logic also runs for the initial value.
        /// </summary>
        public void SetSearchType() { m_window.SetSearchType(m_window.default_search_type); }

        public void SetJobType() { m_window.SetJobType(m_window.default_job_type); }

        public void SetPeriodType() { m_window.SetPeriodType(m_window.default_period_type); }

        public void SetRankingType() { m_window.SetRankingType(m_default_ranking_type); }

        public void SetBackButtonCommand()
        {
            m_window.SetBackButtonCommand(() =>
            {
                if (m_window != null) { m_window.Delete(); }

                m_factory.CreateRankingMenuWindow();
            });
        }

        /// <summary>
        /// Used by CreateLeagueOnly: here the back button ends the flow through finished instead of
        /// reopening the ranking menu.
        /// </summary>
        public void SetBackButtonCommandLeagueOnly()
        {
            m_window.SetBackButtonCommand(() =>
            {
                if (m_window != null) { m_window.Delete(); }

                m_factory.finished();
            });
        }

        public void UpdateRankingList() { m_window.UpdateRankingList(); }

        public void DisableRankingTypePullDownButton() { m_window.DisableRankingTypePullDownButton(); }

        public RankingWindow GetWindow() { return m_window; }
    }
}
