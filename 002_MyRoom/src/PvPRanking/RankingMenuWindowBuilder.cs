/*
 * Wires the ranking menu's buttons. Each ranking button deletes the menu and asks the UIFactory to
 * open the ranking window for its RankingType. The close button deletes the menu and calls the
 * factory's finished. CreateWindow must run before any setter, because each setter dereferences
 * the stored window.
 */
namespace PvPRanking
{
    public class RankingMenuWindowBuilder : IRankingMenuWindowBuilder
    {
        private RankingMenuWindow m_window;
        private UIFactory m_factory;

        /// <summary>
        /// The factory is kept for the button commands, which run later when a button is pressed.
        /// </summary>
        public RankingMenuWindowBuilder(UIFactory factory)
        {
            m_factory = factory;
        }

        public void CreateWindow() { m_window = RankingMenuWindow.Create(); }

        public void SetPvPRankingButtonCommand()
        {
            m_window.SetPvPRankingButtonCommand(() =>
            {
                if (m_window != null) { m_window.Delete(); }

                // The ranking type passed here decides which ranking window the factory opens.
                m_factory.CreateRankingWindow(RankingType.PvP);
            });
        }

        public void SetGvGRankingButtonCommand()
        {
            m_window.SetGvGRankingButtonCommand(() =>
            {
                if (m_window != null) { m_window.Delete(); }

                m_factory.CreateRankingWindow(RankingType.GvG);
            });
        }

        public void SetLeagueRankingButtonCommand()
        {
            m_window.SetLeagueRankingButtonCommand(() =>
            {
                if (m_window != null) { m_window.Delete(); }

                m_factory.CreateRankingWindow(RankingType.League);
            });
        }

        public void SetCloseButtonCommand()
        {
            m_window.SetCloseButtonCommand(() =>
            {
                if (m_window != null) { m_window.Delete(); }

                // Ends the ranking flow through the factory instead of opening another window.
                m_factory.finished();
            });
        }

        public void SetHelpBookElement() { m_window.SetHelpBookElement(); }

        public RankingMenuWindow GetWindow() { return m_window; }
    }
}
