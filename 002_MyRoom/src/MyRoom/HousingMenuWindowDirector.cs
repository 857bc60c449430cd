/*
 * Fixes the build order of the housing menu window. The builder creates the window first, then
 * attaches each button command, and finally hands back the finished window.
 */
namespace MyRoom
{
	public class HousingMenuWindowDirector
	{
		public HousingMenuWindow Create(IHousingMenuWindowBuilder builder)
		{
			builder.CreateWindow();
			builder.SetPermissionButtonCommand();
			builder.SetRoomChangeButtonCommand();
			builder.SetModelRoomButtonCommand();
			builder.SetCloseButtonCommand();
			builder.SetFurnitureListButtonCommand();
			builder.SetFurnitureBuyButtonCommand();
			builder.SetFurnitureCreateButtonCommand();
			builder.SetFurnitureSaleButtonCommand();
			builder.SetChangeLayoutButtonCommand();
			return builder.GetWindow();
		}
	}
}
