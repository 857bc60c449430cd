/*
 * Builder for a RoomChangeMenuWindow. It attaches rooms, a room bar command and a room buy
 * command, plus housing, permission, model room and close commands.
 */
namespace MyRoom
{
	public interface IRoomChangeMenuWindowBuilder
	{
		void CreateWindow();
		void SetHousingButtonCommand();
		void SetPermissionButtonCommand();
		void SetModelRoomButtonCommand();
		void SetCloseButtonCommand();
		void SetRooms();
		void SetRoomBarCommand();
		void SetRoomBuyButtonCommand();
		RoomChangeMenuWindow GetWindow();
	}
}
