/*
 * Builder for a FurnitureBuyWindow. Its Set steps attach a buy manager, a status preview factory,
 * warehouse stack, products, possessed G and a back command, and GetWindow returns the window.
 */
namespace MyRoom
{
	public interface IFurnitureBuyWindowBuilder
	{
		void CreateWindow();
		void SetFurnitureBuyManager();
		void SetFurnitureStatusPreviewInfoFactory();
		void SetWarehouseStack();
		void SetBackButtonCommand();
		void SetProducts();
		void SetPossessionG();
		FurnitureBuyWindow GetWindow();
	}
}
