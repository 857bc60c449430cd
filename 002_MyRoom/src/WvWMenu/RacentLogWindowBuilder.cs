/*
 * Builds a RacentLogWindow. CreateWindow makes the window, and SetLogs registers an UpdateStart
 * callback on the factory's racent_log_list_acquisition that passes its logs to the window. The
 * close button deletes the window and calls the factory's finished.
 */
namespace WvWMenu
{
    public class RacentLogWindowBuilder : IRacentLogWindowBuilder
    {
        private UIFactory m_factory;
        private RacentLogWindow m_window;

        public RacentLogWindowBuilder(UIFactory factory)
        {
            m_factory = factory;
        }

        public void CreateWindow()
        {
            m_window = RacentLogWindow.Create();
        }

        public void SetLogs()
        {
            var log_list = m_factory.operations.racent_log_list_acquisition;
            // logs is read inside the callback, so the window receives the list as it stands when
            // UpdateStart calls back.
            log_list.UpdateStart(() =>
            {
                if (m_window != null)
                {
                    m_window.SetLogs(log_list.logs);
                }
            });
        }

        public void SetCloseButtonCommand()
        {
            m_window.SetCloseButtonCommand(() =>
            {
                if (m_window != null)
                {
                    m_window.Delete();
                }
                m_factory.finished();
            });
        }

        public RacentLogWindow GetWindow()
        {
            return m_window;
        }
    }
}
