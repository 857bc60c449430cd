/*
 * Builds an OccupationWindow from the factory's shared operations. CreateWindow runs first, then
 * the Set methods hand the window the rescue command manager and the field info, and wire its
 * buttons. The force status and simple command buttons delete this window and ask the factory for
 * the matching window. The close button deletes it and calls finished.
 */
namespace WvWMenu
{
    public class OccupationWindowBuilder : IOccupationWindowBuilder
    {
        private UIFactory m_factory;
        private OccupationWindow m_window;

        public OccupationWindowBuilder(UIFactory factory)
        {
            m_factory = factory;
        }

        public void CreateWindow()
        {
            m_window = OccupationWindow.Create();
        }

        public void SetRescueCommandManager()
        {
            m_window.SetRescueCommandManager(m_factory.operations.rescue_command_manager);
        }

        public void SetFieldInfos()
        {
            var field_info_acquisition = m_factory.operations.field_info_acquisition;
            // This callback has no null check, so it relies on CreateWindow having run before
            // UpdateStart invokes it. It passes the whole acquisition object rather than
            // individual fields.
            field_info_acquisition.UpdateStart(() =>
            {
                m_window.SetFieldInfos(field_info_acquisition);
            });
        }

        public void SetForceStatusButtonCommand()
        {
            m_window.SetForceStatusButtonCommand(() =>
            {
                if (m_window != null)
                {
                    m_window.Delete();
                }
                m_factory.CreateForceStatusWindow();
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

        public OccupationWindow GetWindow()
        {
            return m_window;
        }
    }
}
