/*
 * Builds the room change menu window through the builder: it creates the window, sets the menu
 * commands, the rooms and the bar and buy button commands, and then returns the window.
 */
namespace MyRoom
{
    public class RoomChangeMenuWindowDirector
    {
        /// <summary>
        /// 監督
        /// </summary>
        public RoomChangeMenuWindow Create(IRoomChangeMenuWindowBuilder builder)
        {
            // ウィンドウ生成
            builder.CreateWindow();
            // ボタンコマンド設定
            builder.SetHousingButtonCommand();
            builder.SetPermissionButtonCommand();
            builder.SetModelRoomButtonCommand();
            builder.SetCloseButtonCommand();
            builder.SetRooms();
            builder.SetRoomBarCommand();
            builder.SetRoomBuyButtonCommand();

            return builder.GetWindow();
        }
    }
}
