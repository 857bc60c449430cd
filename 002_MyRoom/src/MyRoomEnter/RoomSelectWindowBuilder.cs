/*
 * Builder for the room selection window: it gives the window the room-enter manager and
 * enter_room_list_acquisition from UIFactory.operations, plus a back button that reopens the menu
 * window. CreateWindow must be called before the other setters.
 */
namespace MyRoomEnter
{
    public class RoomSelectWindowBuilder : IRoomSelectWindowBuilder
    {
        private RoomSelectWindow m_window                             = null;
        private UIFactory m_factory                             = null;

        public RoomSelectWindowBuilder(UIFactory factory)
        {
            m_factory = factory;
        }

        public void CreateWindow()
        {
            m_window = RoomSelectWindow.Create();
        }

        public void SetRoomEnterManager()
        {
            m_window.SetRoomEnterManager(m_factory.operations.room_enter_manager);
        }

        public void SetRoomListAcquisition()
        {
            m_window.SetRoomListAcquisition(m_factory.operations.enter_room_list_acquisition);
        }

        public void SetBackButtonCommand()
        {
            // The back command opens a new menu through UIFactory.CreateMenuWindow when the button
            // is pressed.
            m_window.SetBackButtonCommand(
                () =>
                {
                    m_factory.CreateMenuWindow();
                });
        }

        public RoomSelectWindow GetWindow()
        {
            return m_window;
        }
    }
}
