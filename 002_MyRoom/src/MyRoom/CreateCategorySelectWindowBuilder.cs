/*
 * Builds the window for choosing which furniture category to create, for a creation kind (material
 * or currency) that the caller passes in, and wires its buttons to the UIFactory's next screens.
 * CreateWindow must run before the other setters, because each of them dereferences m_window.
 * SetCreateKind must run before SetFurnitureCategories, because the category it stores on the
 * window is copied into the category list acquisition. The list is filled later through the
 * callback given to UpdateStart. OK hands the chosen category to the recipe list acquisition and
 * then opens the recipe select window.
 */
namespace MyRoom
{
    //=================================================================
    //概  要：作るカテゴリー選択ウィンドウビルダー
    //=================================================================
    public class CreateCategorySelectWindowBuilder : ICreateCategorySelectWindowBuilder, IFurnitureCategorySelectWindowBuilder
    {
        //ウィンドウ
        private CreateCategorySelectWindow m_window;

        //ファクトリー
        private UIFactory m_factory;

        //概  要：コンストラクタ
        //引  数：factory_ 家具作成カテゴリー選択ウィンドウファクトリー
        public CreateCategorySelectWindowBuilder(UIFactory factory)
        {
            m_factory = factory;
        }

        //概  要：ウィンドウ作成
        public void CreateWindow()
        {
            m_window = CreateCategorySelectWindow.Create();
        }

        //概  要：作るカテゴリーの設定
        //引  数：カテゴリー
        public void SetCreateKind(MyRoomRecipeCategoryElement.CATEGORY category)
        {
            // The kind is stored on the window rather than in the builder, so
            // SetFurnitureCategories reads it back from m_window.category.
            m_window.category = category;
        }

        //概  要：家具カテゴリーの設定
        public void SetFurnitureCategories()
        {
            ICreateCategoryListAcquisition create_category_list = m_factory.operations.create_category_list_acquisition;
            create_category_list.category = m_window.category;
            create_category_list.UpdateStart(() => 
            {
                // The data arrives in a callback after the update, so the window is checked for
                // null before it is filled with categories, housing level, items and delivery
                // recipes.
                if (m_window == null)
                    return;
                m_window.SetFurnitureCategories(
                    create_category_list.categories,
                    create_category_list.housing_level,
                    create_category_list.items,
                    create_category_list.delivery_recipes );
            } );
        }

        //概  要：OKボタンを押した際の処理の設定
        public void SetOKButtonCommand()
        {
            // The selected category must be written to the recipe list acquisition before
            // CreateRecipeSelectWindow is called, so the new window's request uses that choice.
            m_window.SetOKButtonCommand(() => 
            {
                //レシピリスト取得の条件設定
                m_factory.operations.recipe_list_acquisition.category = m_window.select_category;

                m_factory.CreateRecipeSelectWindow();
            } );
        }

        //概  要：キャンセルボタンを押した際の処理の設定
        public void SetCancelButtonCommand()
        {
            m_window.SetCancelButtonCommand(() => 
            {
                m_factory.CreateFurnitureCreateMenuWindow();
            } );
        }

        //概  要：ウィンドウの取得
        //戻り値：家具購入カテゴリー選択ウィンドウ
        public FurnitureCategorySelectWindow GetWindow()
        {
            // The field's type converts to FurnitureCategorySelectWindow here, which satisfies
            // IFurnitureCategorySelectWindowBuilder. GetCreateCategoryWindow below returns the
            // same instance with its concrete type.
            return m_window;
        }

        //概  要：アイテム作成カテゴリー選択ウィンドウの取得
        public CreateCategorySelectWindow GetCreateCategoryWindow()
        {
            return m_window;
        }
    }
}
