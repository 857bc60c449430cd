/*
 * Creates and configures a race selection window step by step for a director, keeping the window
 * in m_window between steps. A bar click and the back button both hide this window and then ask
 * the UIFactory for the next one, either a mob list for the clicked race id or the menu. SetRaces
 * fills the list from the factory's race_list_acquisition result.
 */
namespace MobBook
{
    public class RaceSelectWindowBuilder : IRaceSelectWindowBuilder
    {
        public RaceSelectWindowBuilder(UIFactory factory)
        {
            m_factory = factory;
        }

        /// <summary>
        /// ウィンドウの生成
        /// </summary>
        public void CreateWindow()
        {
            // Every later step calls into m_window, so this must run first; otherwise they
            // dereference a null window.
            m_window = RaceSelectWindow.Create();
        }

        /// <summary>
        /// 種族バーを押したときの振る舞いを設定する
        /// </summary>
        public void SetRaceBarCommand()
        {
            m_window.SetRaceBarCommand(meta_data =>
            {
                // If m_window is null at click time only the hide is skipped; the next window is
                // still opened.
                if (m_window != null)
                {
                    m_window.Hide();
                }
                // The clicked bar's id is what the factory receives for the race-filtered mob
                // list.
                m_factory.CreateRaceFilterMobListWindow(meta_data.id);
            });
        }

        /// <summary>
        /// 戻るボタンを押したときの振る舞いを設定する
        /// </summary>
        public void SetBackButtonCommand()
        {
            m_window.SetBackButtonCommand(() =>
            {
                if (m_window != null)
                {
                    m_window.Hide();
                }
                // Going back hides this window and asks the factory for the menu window.
                m_factory.CreateMenuWindow();
            });
        }

        /// <summary>
        /// 種族リストのデータを設定する
        /// </summary>
        public void SetRaces()
        {
            var reslist = m_factory.operations.race_list_acquisition;
            // Passes the races array from the factory's race list result straight to the window.
            m_window.SetRaces(reslist.races);
        }


        /// <summary>
        /// 生成したウィンドウを取得する
        /// </summary>
        public RaceSelectWindow GetWindow() { return m_window; }


        private RaceSelectWindow m_window;
        private UIFactory m_factory;
    }
}
