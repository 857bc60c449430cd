/*
 * Builder for a FurnitureSaleWindow. It attaches a sale manager, a status preview factory,
 * furnitures, possessed money and a back command, and GetWindow returns the window.
 */
namespace MyRoom
{
	public interface IFurnitureSaleWindowBuilder
	{
		void CreateWindow();
		void SetSaleManager();
		void SetFurnitureStatusPreviewInfoFactory();
		void SetFurnitures();
		void SetBackButtonCommand();
		void SetPossessionMoney();
		FurnitureSaleWindow GetWindow();
	}
}
