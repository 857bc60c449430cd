/*
 * Builder for a FurnitureCreateMenuWindow. It attaches an accept manager, warehouse stack, housing
 * level and production situation, plus list, close and two create commands, one for Material and
 * one for Gold. GetWindow returns the window.
 */
namespace MyRoom
{
	public interface IFurnitureCreateMenuWindowBuilder
	{
		void CreateWindow();
		void SetCreateFurnitureAcceptManager();
		void SetWarehouseStack();
		void SetHousingLevel();
		void SetFurnitureListButtonCommand();
		void SetProductionSituation();
		void SetCloseButtonCommand();
		void SetFurnitureCreateButton_Material_Command();
		void SetFurnitureCreateButton_Gold_Command();
		FurnitureCreateMenuWindow GetWindow();
	}
}
