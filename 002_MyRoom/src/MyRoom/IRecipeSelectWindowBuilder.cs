/*
 * Builder for a RecipeSelectWindow. It attaches a create manager, a status preview factory,
 * recipes, possessed G, and close, deliver and shop-return commands.
 */
namespace MyRoom
{
	public interface IRecipeSelectWindowBuilder
	{
		void CreateWindow();
		void SetFurnitureCreateManager();
		void SetFurnitureStatusPreviewInfoFactory();
		void SetRecipes();
		void SetPossessionG();
		void SetCloseButtonCommand();
		void SetDeliverButtonCommand();
		void SetShopReturnCommand();
		RecipeSelectWindow GetWindow();
	}
}
