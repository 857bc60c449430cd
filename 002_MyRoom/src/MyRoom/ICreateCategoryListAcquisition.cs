/*
 * Declares furniture categories, housing level, material items and delivery recipe IDs for the
 * category set through its write-only property, plus a coroutine refresh.
 */
namespace MyRoom
{
	public interface ICreateCategoryListAcquisition
	{
		FurnitureCategoryBar.BarMetaData[] categories { get; }
		int housing_level { get; }
		MyRoomRecipeElement.MaterialInfo[] items { get; }
		int[] delivery_recipes { get; }
		MyRoomRecipeCategoryElement.CATEGORY category { set; }
		UnityEngine.Coroutine UpdateStart(System.Action dst);
	}
}
