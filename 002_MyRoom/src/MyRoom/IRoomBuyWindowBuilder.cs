/*
 * Builder for a RoomBuyWindow. It attaches a room buy manager, purchase rooms and possessed money,
 * plus housing, permission, room change, model room, close and cancel commands. GetWindow returns
 * the window.
 */
namespace MyRoom
{
	public interface IRoomBuyWindowBuilder
	{
		void CreateWindow();
		void SetRoomBuyManager();
		void SetHousingButtonCommand();
		void SetPermissionButtonCommand();
		void SetRoomChangeButtonCommand();
		void SetModelRoomButtonCommand();
		void SetCloseButtonCommand();
		void SetPurchaseRooms();
		void SetPossessionMoney();
		void SetCancelButtonCommand();
		RoomBuyWindow GetWindow();
	}
}
