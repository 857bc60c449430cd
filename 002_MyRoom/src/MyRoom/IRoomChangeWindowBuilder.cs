/*
 * Builder for a RoomChangeWindow with change and enter managers, a room and a cancel command.
 */
namespace MyRoom
{
	public interface IRoomChangeWindowBuilder
	{
		void CreateWindow();
		void SetRoomChangeManager();
		void SetRoomEnterManager();
		void SetRoom();
		void SetCancelButtonCommand();
		RoomChangeWindow GetWindow();
	}
}
