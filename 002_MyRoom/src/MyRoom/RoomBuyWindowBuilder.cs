/*
 * Builds the room purchase window from UIFactory operations, passing in the room buy manager, the
 * purchase room list and the money acquisition objects as they are. Its housing, permission, room
 * change and model room buttons each open that menu through the factory when pressed. Close
 * receives m_factory.finished as read at wiring time. Cancel leads to the same room change menu as
 * the room change button.
 */
namespace MyRoom
{
    public class RoomBuyWindowBuilder : IRoomBuyWindowBuilder
    {
        RoomBuyWindow m_window;
        UIFactory m_factory;

        public RoomBuyWindowBuilder( UIFactory factory )
        {
            m_factory = factory;
        }

        public void CreateWindow()
        {
            // Every later step calls m_window, so this must run first.
            m_window = RoomBuyWindow.Create();
        }

        public void SetRoomBuyManager()
        {
            m_window.SetRoomBuyManager( m_factory.operations.room_buy_manager );
        }

        public void SetHousingButtonCommand()
        {
            m_window.SetHousingButtonCommand
            (
                ()
                => 
                {
                    m_factory.CreateHousingMenuWindow();
                }
            );
        }

        public void SetPermissionButtonCommand()
        {
            m_window.SetPermissionButtonCommand
            (
                ()
                =>
                {
                    m_factory.CreatePermissionMenuWindow();
                }
            );
        }

        public void SetRoomChangeButtonCommand()
        {
            m_window.SetRoomChangeButtonCommand
            (
                ()
                =>
                {
                    m_factory.CreateRoomChangeMenuWindow();
                }
            );
        }

        public void SetModelRoomButtonCommand()
        {
            m_window.SetModelRoomButtonCommand
            (
                ()
                =>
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
        
        public void SetPurchaseRooms()
        {
            // The acquisition object itself is handed over; no list is read from it here.
            m_window.SetPurchaseRooms( m_factory.operations.purchase_room_list_acquisition );
        }

        public void SetPossessionMoney()
        {
            // This is the same possession_money_acquisition object that the recipe selection
            // builder uses.
            m_window.SetPossessionMoney( m_factory.operations.possession_money_acquisition );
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

        public RoomBuyWindow GetWindow()
        {
            return m_window;
        }
    }
}
