/*
 * Builder for a ModelRoomMenuWindow. It attaches a go-model-room manager, the model rooms, and
 * housing, permission, room change and close commands.
 */
namespace MyRoom
{
	public interface IModelRoomMenuWindowBuilder
	{
		void CreateWindow();
		void SetGoModelRoomManager();
		void SetHousingButtonCommand();
		void SetPermissionButtonCommand();
		void SetRoomChangeButtonCommand();
		void SetCloseButtonCommand();
		void SetModelRooms();
		ModelRoomMenuWindow GetWindow();
	}
}
