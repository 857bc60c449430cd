/*
 * Builds a ForceStatusWindow in steps: CreateWindow creates it, and the other Set methods then
 * work on the window stored in m_window. SetForcePoint registers an UpdateStart callback on the
 * factory's force_info_acquisition, and that callback copies the daily and total points into the
 * window. Each navigation button deletes this window and asks the factory to create the next one.
 * The close button deletes the window and calls finished.
 */
namespace WvWMenu
{
    public class ForceStatusWindowBuilder : IForceStatusWindowBuilder
    {
        private UIFactory m_factory;
        /// <summary>
        /// Set by CreateWindow and returned as-is by GetWindow. Every Set…Command method
        /// dereferences it directly, so CreateWindow has to run before any of them.
        /// </summary>
        private ForceStatusWindow m_window;

        public ForceStatusWindowBuilder(UIFactory factory)
        {
            m_factory = factory;
        }

        public void CreateWindow()
        {
            m_window = ForceStatusWindow.Create();
        }

        public void SetForcePoint()
        {
            var force_info = m_factory.operations.force_info_acquisition;
            // The points are read from force_info inside the callback, so the window shows
            // whatever values the object holds when UpdateStart invokes it. Daily values go in
            // first, then totals, each in red, blue, green order.
            force_info.UpdateStart(() =>
            {
                if (m_window != null)
                {
                    m_window.SetDailyForcePoint(force_info.daily_red_point, force_info.daily_blue_point, force_info.daily_green_point);
                    m_window.SetTotalForcePoint(force_info.total_red_point, force_info.total_blue_point, force_info.total_green_point);
                }
            });
        }

        public void SetOccupationButtonCommand()
        {
            // This pattern is shared by the buttons here: the current window is deleted before the
            // factory creates the window it leads to.
            m_window.SetOccupationButtonCommand(() =>
            {
                if (m_window != null)
                {
                    m_window.Delete();
                }
                m_factory.CreateOccupationWindow();
            });
        }

        public void SetSimpleCommandButtonCommand()
        {
            m_window.SetSimpleCommandButtonCommand(() =>
            {
                if (m_window != null)
                {
                    m_window.Delete();
                }
                m_factory.CreateSimpleCommandWindow();
            });
        }

        public void SetRecentLogButtonCommand()
        {
            m_window.SetRecentLogButtonCommand(() =>
            {
                if (m_window != null)
                {
                    m_window.Delete();
                }
                m_factory.CreateRacentLogWindow();
            });
        }

        public void SetRankInfoButtonCommand()
        {
            m_window.SetRankInfoButtonCommand(() =>
            {
                if (m_window != null)
                {
                    m_window.Delete();
                }
                m_factory.CreateRankInfoWindow();
            });
        }

        public void SetCloseButtonCommand()
        {
            // Close does not open another window. It deletes this one and hands control back
            // through m_factory.finished().
            m_window.SetCloseButtonCommand(() =>
            {
                if (m_window != null)
                {
                    m_window.Delete();
                }
                m_factory.finished();
            });
        }

        public ForceStatusWindow GetWindow()
        {
            return m_window;
        }
    }
}
