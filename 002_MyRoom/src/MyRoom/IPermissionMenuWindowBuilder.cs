/*
 * Builder for a PermissionMenuWindow. It attaches permission characters, edit and publish-setting
 * commands, and housing, room change, model room and close commands.
 */
namespace MyRoom
{
	public interface IPermissionMenuWindowBuilder
	{
		void CreateWindow();
		void SetHousingButtonCommand();
		void SetRoomChangeButtonCommand();
		void SetModelRoomButtonCommand();
		void SetCloseButtonCommand();
		void SetPermissionCharacters();
		void SetEditButtonCommand();
		void SetPublishSettingButtonCommand();
		PermissionMenuWindow GetWindow();
	}
}
