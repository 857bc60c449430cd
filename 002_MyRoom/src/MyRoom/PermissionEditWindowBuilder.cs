/*
 * Builds the permission edit window from the shared UIFactory, whose operations supply the
 * permission manager, the approved list and the limit source. Most setters call m_window directly,
 * so CreateWindow must run first. SetMaxCount starts the limit acquisition and applies
 * max_friend_count in its callback, and Back reopens the permission menu.
 */
namespace MyRoom
{
    public class PermissionEditWindowBuilder : IPermissionEditWindowBuilder
    {
        PermissionEditWindow m_window;
        UIFactory m_factory;

        public PermissionEditWindowBuilder( UIFactory factory )
        {
            m_factory = factory;
        }

        public void CreateWindow()
        {
            m_window = PermissionEditWindow.Create();
        }

        public void SetPermissionManager()
        {
            m_window.SetPermissionManager( m_factory.operations.permission_manager );
        }

        public void SetApprovedListAcquisition()
        {
            m_window.SetApprovedListAcquisition( m_factory.operations.approved_list_acquisition );
        }

        public void SetMaxCount()
        {
            IPermissionLimitAcquisition permission_limit = m_factory.operations.permission_limit_acquisition;
            permission_limit.UpdateStart
            (
                () =>
                {
                    // The limit is dropped if no window exists when the callback runs. If the
                    // window type is a Unity object, == also treats a destroyed one as null.
                    if ( m_window == null )
                    {
                        return;
                    }
                    m_window.SetMaxCount( permission_limit.max_friend_count );
                }
            );
        }

        public void SetBackButtonCommand()
        {
            m_window.SetBackButtonCommand
            (
                () => 
                {
                    m_factory.CreatePermissionMenuWindow();
                }
            );
        }

        public PermissionEditWindow GetWindow()
        {
            return m_window;
        }
    }
}
