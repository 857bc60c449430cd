/*
 * Builds the window for picking a furniture category to buy. It creates the window, fills its
 * categories when the purchase category list acquisition finishes updating, and wires OK and
 * cancel. OK copies the selected category into the furniture product list acquisition's
 * category_id before calling CreateFurnitureBuyWindow, so the buy window's product request uses
 * it. Cancel returns to the housing menu. CreateWindow must be called before SetOKButtonCommand
 * and SetCancelButtonCommand, which dereference m_window.
 */
namespace MyRoom
{
    //=================================================================
    //概  要：家具購入カテゴリー選択ウィンドウビルダー
    //=================================================================
    public class FurnitureCategorySelectWindowBuilder : IFurnitureCategorySelectWindowBuilder
    {
        //家具購入カテゴリー選択ウィンドウ
        private FurnitureCategorySelectWindow m_window;

        //ファクトリー
        private UIFactory m_factory;

        //概  要：コンストラクタ
        //引  数：factory_ 家具購入カテゴリー選択ウィンドウファクトリー
        public FurnitureCategorySelectWindowBuilder( UIFactory factory )
        {
            m_factory = factory;
        }

        //概  要：ウィンドウ作成
        public void CreateWindow()
        {
            m_window = FurnitureCategorySelectWindow.Create();
        }

        //概  要：家具カテゴリーの設定
        public void SetFurnitureCategories()
        {
            IFurnitureCategoryListAcquisition furniture_category_list = m_factory.operations.purchase_category_list_acquisition;
            furniture_category_list.UpdateStart(() =>
            {
                // The categories arrive in a callback after UpdateStart, so a missing window is
                // skipped.
                if (m_window != null)
                {
                    m_window.SetFurnitureCategories(furniture_category_list.categories);
                }
            });
        }

        //概  要：OKボタンを押した際の処理の設定
        public void SetOKButtonCommand()
        {
            // Order matters: the category must be stored before the buy window is created and
            // requests its products.
            m_window.SetOKButtonCommand(() => 
            {
                //商品リスト取得の条件設定
                m_factory.operations.furniture_product_list_acquisition.category_id
                    = m_window.select_category;

                //ウィンドウ描画
                m_factory.CreateFurnitureBuyWindow();
            } );
        }

        //概  要：キャンセルボタンを押した際の処理の設定
        public void SetCancelButtonCommand()
        {
            m_window.SetCancelButtonCommand(() => 
            {
                m_factory.CreateHousingMenuWindow();
            } );
        }

        //概  要：ウィンドウの取得
        //戻り値：家具購入カテゴリー選択ウィンドウ
        public FurnitureCategorySelectWindow GetWindow()
        {
            return m_window;
        }
    }
}
