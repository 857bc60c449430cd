/*
 * Builds an OccupationDetailWindow for a single map field. CreateWindow makes the window, then the
 * Set methods pass in the field metadata and rescue command manager taken by the constructor.
 * Unlike the other builders it holds no factory, so closing only deletes the window and opens
 * nothing else.
 */
namespace WvWMenu
{
    public class OccupationDetailWindowBuilder : IOccupationDetailWindowBuilder
    {
        private MapIcon.MetaData m_field_info;
        private IRescueCommandManager m_rescue_command_manager;
        private OccupationDetailWindow m_window;
        public OccupationDetailWindowBuilder( MapIcon.MetaData field_info , IRescueCommandManager rescue_command_manager)
        {
            m_field_info = field_info;
            m_rescue_command_manager = rescue_command_manager;
        }

        /// <summary>
        /// This must run before SetRescueCommandManager, SetFieldInfo and SetCloseButtonCommand,
        /// which call m_window without a null check.
        /// </summary>
        public void CreateWindow()
        {
            m_window = OccupationDetailWindow.Create();
        }

        public void SetRescueCommandManager()
        {
            m_window.SetRescueCommandManager(m_rescue_command_manager);
        }

        public void SetFieldInfo()
        {
            m_window.SetFieldInfo( m_field_info );
        }

        public void SetCloseButtonCommand()
        {
            m_window.SetCloseButtonCommand(() =>
            {
                if (m_window != null)
                {
                    m_window.Delete();
                }
            });
        }

        public OccupationDetailWindow GetWindow()
        {
            return m_window;
        }
    }
}
