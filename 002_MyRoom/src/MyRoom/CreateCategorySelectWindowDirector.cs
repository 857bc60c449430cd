/*
 * Runs a create-category window builder in one fixed order: make the window, set the create kind,
 * fill the categories, wire OK and cancel, then return the built window.
 */
namespace MyRoom
{
    /// <summary>
    /// 家具作成カテゴリ選択Windowの作成Director(Builderを組み立てる)
    /// </summary>
    public class CreateCategorySelectWindowDirector
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CreateCategorySelectWindowDirector()
        {
        }

        /// <summary>
        /// Builderを組み立てて家具作成カテゴリ選択Windowを作成する
        /// </summary>
        public CreateCategorySelectWindow Create( ICreateCategorySelectWindowBuilder builder, MyRoomRecipeCategoryElement.CATEGORY category )
        {
            builder.CreateWindow();
            // The category goes in before the categories are filled, so that step can use it.
            builder.SetCreateKind( category );
            builder.SetFurnitureCategories();
            builder.SetOKButtonCommand();
            builder.SetCancelButtonCommand();
            return builder.GetCreateCategoryWindow();
        }
    }
}
