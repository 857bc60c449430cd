/*
 * Builds the room purchase window through builder steps in a fixed order. The buy manager is set
 * before the room list is requested, because the window's bar click handler writes the selected
 * room id into it.
 */
namespace MyRoom
{
    /// <summary>
    /// 部屋購入画面監督
    /// </summary>
    public class RoomBuyWindowDirector
    {
        public RoomBuyWindow Create(IRoomBuyWindowBuilder builder)
        {
            // ウィンドウ生成
            builder.CreateWindow();
            // ボタンコマンド設定
            builder.SetRoomBuyManager();
            builder.SetHousingButtonCommand();
            builder.SetPermissionButtonCommand();
            builder.SetRoomChangeButtonCommand();
            builder.SetModelRoomButtonCommand();
            builder.SetCloseButtonCommand();
            builder.SetPurchaseRooms();
            builder.SetPossessionMoney();

            // キャンセルボタンにて、自身を破棄
            // OnBackKeyにも同じ処理が記載されている
            builder.SetCancelButtonCommand();

            return builder.GetWindow();
        }
    }
}
