/*
 * Builds the publish setting window, giving it the publish setting manager from UIFactory
 * operations and wiring its buttons to factory calls that open other screens. The housing,
 * permission, room change and model room buttons each open that menu. Back also opens the
 * permission menu, the same target as the permission button. Close receives m_factory.finished as
 * read at wiring time.
 */
namespace MyRoom
{
    public class PublishSettingWindowBuilder : IPublishSettingWindowBuilder
    {
        PublishSettingWindow m_window;
        UIFactory m_factory;

        public PublishSettingWindowBuilder( UIFactory factory )
        {
            m_factory = factory;
        }

        public void CreateWindow()
        {
            // Must run before each setter here, since each one calls m_window.
            m_window = PublishSettingWindow.Create();
        }

        public void SetPublishSettingManager()
        {
            m_window.SetPublishSettingManager( m_factory.operations.publish_setting_manager );
        }

        public void SetHousingButtonCommand()
        {
            m_window.SetHousingButtonCommand
            (
                () => 
                {
                    // Each lambda calls the factory only when the button is pressed.
                    m_factory.CreateHousingMenuWindow();
                }
            );
        }

        public void SetPermissionButtonCommand()
        {
            m_window.SetPermissionButtonCommand
            (
                () =>
                {
                    m_factory.CreatePermissionMenuWindow();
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
            // finished is read once here, not on each click.
            m_window.SetCloseButtonCommand( m_factory.finished );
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
        
        public PublishSettingWindow GetWindow()
        {
            return m_window;
        }
    }
}
