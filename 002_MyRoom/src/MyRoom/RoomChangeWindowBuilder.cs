/*
 * Builds the window for one room, given as RoomBar metadata at construction. SetRoom gives that
 * metadata to the window, alongside the room change and room enter managers from UIFactory
 * operations. Cancel goes back to the room change menu.
 */
namespace MyRoom
{
    public class RoomChangeWindowBuilder : IRoomChangeWindowBuilder
    {
        RoomChangeWindow m_window;
        UIFactory m_factory;
        /// <summary>
        /// Kept from construction so SetRoom can run at any point after CreateWindow.
        /// </summary>
        RoomBar.BarMetaData m_meta_data;

        public RoomChangeWindowBuilder( UIFactory factory, RoomBar.BarMetaData meta_data )
        {
            m_factory = factory;
            m_meta_data = meta_data;
        }

        public void CreateWindow()
        {
            m_window = RoomChangeWindow.Create();
        }

        public void SetRoomChangeManager()
        {
            m_window.SetRoomChangeManager( m_factory.operations.room_change_manager );
        }

        public void SetRoomEnterManager()
        {
            m_window.SetRoomEnterManager( m_factory.operations.room_enter_manager );
        }

        public void SetRoom()
        {
            m_window.SetRoom( m_meta_data );
        }
        
        public void SetCancelButtonCommand()
        {
            m_window.SetCancelButtonCommand
            (
                () =>
                {
                    m_factory.CreateRoomChangeMenuWindow();
                }
            );
        }

        public RoomChangeWindow GetWindow()
        {
            return m_window;
        }
    }
}
