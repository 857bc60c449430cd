/*
 * Declares the build steps of the furniture create category window. SetCreateKind takes the recipe
 * category that the window is built for.
 */
namespace MyRoom
{
	public interface ICreateCategorySelectWindowBuilder
	{
		void CreateWindow();
		void SetCreateKind(MyRoomRecipeCategoryElement.CATEGORY category);
		void SetFurnitureCategories();
		void SetOKButtonCommand();
		void SetCancelButtonCommand();
		CreateCategorySelectWindow GetCreateCategoryWindow();
	}
}
