/*
 * Builder for a FurnitureCategorySelectWindow with categories plus OK and cancel commands.
 * GetWindow returns it.
 */
namespace MyRoom
{
	public interface IFurnitureCategorySelectWindowBuilder
	{
		void CreateWindow();
		void SetFurnitureCategories();
		void SetOKButtonCommand();
		void SetCancelButtonCommand();
		FurnitureCategorySelectWindow GetWindow();
	}
}
