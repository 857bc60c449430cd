/*
 * Builder for a FurnitureListWindow with a status preview factory, furnitures and a back command.
 * GetWindow returns it.
 */
namespace MyRoom
{
	public interface IFurnitureListWindowBuilder
	{
		void CreateWindow();
		void SetFurnitureStatusPreviewInfoFactory();
		void SetFurnitures();
		void SetBackButtonCommand();
		FurnitureListWindow GetWindow();
	}
}
