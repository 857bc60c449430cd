/*
 * Builder for a HousingMenuWindow. Most of its Set steps wire button commands that lead to the
 * permission, room change and model room menus, to close, to the furniture list, buy, create and
 * sale screens, and to layout change. GetWindow returns the window.
 */
namespace MyRoom
{
	public interface IHousingMenuWindowBuilder
	{
		void CreateWindow();
		void SetPermissionButtonCommand();
		void SetRoomChangeButtonCommand();
		void SetModelRoomButtonCommand();
		void SetCloseButtonCommand();
		void SetFurnitureListButtonCommand();
		void SetFurnitureBuyButtonCommand();
		void SetFurnitureCreateButtonCommand();
		void SetFurnitureSaleButtonCommand();
		void SetChangeLayoutButtonCommand();
		HousingMenuWindow GetWindow();
	}
}
