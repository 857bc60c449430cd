/*
 * Builder for a PublishSettingWindow. It attaches a publish setting manager, and housing,
 * permission, room change, model room, close and back commands.
 */
namespace MyRoom
{
	public interface IPublishSettingWindowBuilder
	{
		void CreateWindow();
		void SetPublishSettingManager();
		void SetHousingButtonCommand();
		void SetPermissionButtonCommand();
		void SetRoomChangeButtonCommand();
		void SetModelRoomButtonCommand();
		void SetCloseButtonCommand();
		void SetBackButtonCommand();
		PublishSettingWindow GetWindow();
	}
}
