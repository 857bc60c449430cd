/*
 * Builds the room change menu window. Its housing, permission, model room and room buy buttons are
 * wired to UIFactory calls that run on click, and Close to m_factory.finished as read at wiring
 * time. SetRooms starts the change room list acquisition and passes its rooms to the window in the
 * callback. A room bar tap forwards that bar's metadata to CreateRoomChangeWindow.
 */
namespace MyRoom
{
    public class RoomChangeMenuWindowBuilder : IRoomChangeMenuWindowBuilder
    {
        RoomChangeMenuWindow m_window;
        UIFactory m_factory;

        public RoomChangeMenuWindowBuilder( UIFactory factory )
        {
            m_factory = factory;
        }

        public void CreateWindow()
        {
            m_window = RoomChangeMenuWindow.Create();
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
            m_window.SetCloseButtonCommand( m_factory.finished );
        }

        public void SetRooms()
        {
            IChangeRoomListAcquisition room_list = m_factory.operations.change_room_list_acquisition;
            room_list.UpdateStart
            (
                () => 
                {
                    // Skips the update when no window exists at callback time. If the window type
                    // is a Unity object, == also counts a destroyed one as null.
                    if ( m_window == null )
                    {
                        return;
                    }
                    // rooms is read when the callback runs, not when the update starts.
                    m_window.SetRooms( room_list.rooms );
                }
            );
        }

        public void SetRoomBarCommand()
        {
            m_window.SetRoomBarCommand
            (
                ( RoomBar.BarMetaData meta_data ) =>
                {
                    // The tapped bar's metadata is passed to the factory as it is.
                    m_factory.CreateRoomChangeWindow( meta_data );
                }
            );
        }

        public void SetRoomBuyButtonCommand()
        {
            m_window.SetRoomBuyButtonCommand
            (
                () =>
                {
                    m_factory.CreateRoomBuyWindow();
                }
            );
        }

        public RoomChangeMenuWindow GetWindow()
        {
            return m_window;
        }
    }
}
