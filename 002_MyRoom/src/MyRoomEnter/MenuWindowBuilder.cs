/*
 * Builder for the My Room entry menu: each setter fills one part of the window that CreateWindow
 * made, with commands that route back into the shared UIFactory. Every setter dereferences
 * m_window, so CreateWindow must come first, which MenuWindowDirector ensures.
 */
namespace MyRoomEnter
{
    public class MenuWindowBuilder : IMenuWindowBuilder
    {
        private MenuWindow m_window                     = null;
        private UIFactory m_factory                     = null;

        public MenuWindowBuilder(UIFactory factory)
        {
            m_factory = factory;
        }

        public void CreateWindow()
        {
            m_window = MenuWindow.Create();
        }

        public void SetRoomEnterManager()
        {
            m_window.SetRoomEnterManager(m_factory.operations.room_enter_manager);
        }

        public void SetGoOtherRoomButtonCommand()
        {
            // CreateRoomSelectWindow is called when the button is pressed, not while the menu is
            // being built.
            m_window.SetGoOtherRoomButtonCommand(
                () =>
                {
                    m_factory.CreateRoomSelectWindow();
                });
        }

        public void SetCloseButtonCommand()
        {
            m_window.SetCloseButtonCommand(m_factory.finished);
        }

        public void SetHelpBookElement()
        {
            m_window.SetHelpBookElement();
        }

        public MenuWindow GetWindow()
        {
            return m_window;
        }
    }
}
