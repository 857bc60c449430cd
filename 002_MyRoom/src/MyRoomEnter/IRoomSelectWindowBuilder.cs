/*
 * Builder for a RoomSelectWindow with an enter manager, a room list and a back command.
 */
namespace MyRoomEnter
{
	public interface IRoomSelectWindowBuilder
	{
		void CreateWindow();
		void SetRoomEnterManager();
		void SetRoomListAcquisition();
		void SetBackButtonCommand();
		RoomSelectWindow GetWindow();
	}
}
