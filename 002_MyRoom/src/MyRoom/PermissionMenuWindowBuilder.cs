/*
 * Builds the permission menu window, wiring its buttons to UIFactory calls that open the housing,
 * room change, model room, permission edit and publish setting screens. Those calls are wrapped in
 * lambdas so they run on click. Close instead gets m_factory.finished as it reads when
 * SetCloseButtonCommand runs. SetPermissionCharacters starts the approved list acquisition and
 * passes approved_characters to the window in its callback.
 */
namespace MyRoom
{
    public class PermissionMenuWindowBuilder :  IPermissionMenuWindowBuilder
    {
        PermissionMenuWindow m_window;
        UIFactory m_factory;

        public PermissionMenuWindowBuilder( UIFactory factory )
        {
            m_factory = factory;
        }

        public void CreateWindow()
        {
            m_window = PermissionMenuWindow.Create();
        }

        public void SetHousingButtonCommand()
        {
            m_window.SetHousingButtonCommand
            (
                () => 
                {
                    m_factory.CreateHousingMenuWindow();
                }
            );
        }

        public void SetRoomChangeButtonCommand()
        {
            m_window.SetRoomChangeButtonCommand
            (
                () =>
                {
                    m_factory.CreateRoomChangeMenuWindow();
                }
            );
        }

        public void SetModelRoomButtonCommand()
        {
            m_window.SetModelRoomButtonCommand
            (
                () =>
                {
                    m_factory.CreateModelRoomMenuWindow();
                }
            );
        }

        public void SetCloseButtonCommand()
        {
            // The value of finished is taken now, so a later change to it on the factory does not
            // reach this button.
            m_window.SetCloseButtonCommand( m_factory.finished );
        }

        public void SetPermissionCharacters()
        {
            IApprovedListAcquisition approved_character_list = m_factory.operations.approved_list_acquisition;
            approved_character_list.UpdateStart
            (
                () => 
                { 
                    // Skips the update when no window exists at callback time.
                    if ( m_window == null )
                    {
                        return;
                    }
                    // The list is read from the acquisition object when the callback runs, not
                    // when the update starts.
                    m_window.SetPermissionCharacters( approved_character_list.approved_characters ); 
                }
            );
        }
        public void SetEditButtonCommand()
        {
            m_window.SetEditButtonCommand
            ( 
                () => 
                {
                    m_factory.CreatePermissionEditWindow();
                }
            );
        }

        public void SetPublishSettingButtonCommand()
        {
            m_window.SetPublishSettingButtonCommand
            ( 
                () => 
                {
                    m_factory.CreatePublishSettingWindow();
                }
            );
        }

        public PermissionMenuWindow GetWindow()
        {
            return m_window;
        }
    }
}
