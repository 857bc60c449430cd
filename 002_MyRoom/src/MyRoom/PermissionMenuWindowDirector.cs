/*
 * Builds a permission menu window by running the builder's steps in a fixed order: create the
 * window, bind its buttons, set the characters, then return it.
 */
namespace MyRoom
{
	public class PermissionMenuWindowDirector
	{
		public PermissionMenuWindow Create(IPermissionMenuWindowBuilder builder)
		{
			builder.CreateWindow();
			builder.SetHousingButtonCommand();
			builder.SetModelRoomButtonCommand();
			builder.SetRoomChangeButtonCommand();
			builder.SetEditButtonCommand();
			builder.SetCloseButtonCommand();
			builder.SetPermissionCharacters();
			builder.SetPublishSettingButtonCommand();
			return builder.GetWindow();
		}
	}
}
