/*
 * Builds the furniture purchase window, passing it the buy manager, the status preview info
 * factory, the warehouse stack and the possession money acquisition from the factory's operations.
 * Products are filled in later, from the product list acquisition's completion callback. That
 * acquisition's category_id is set by FurnitureCategorySelectWindowBuilder's OK button before this
 * window is created. CreateWindow must come before every setter except SetProducts, since they
 * dereference m_window. Back returns to the category select window.
 */
using UnityEngine;

namespace MyRoom
{
    //=================================================================
    //概  要：家具購入ウィンドウビルダー
    //=================================================================
    public class FurnitureBuyWindowBuilder : IFurnitureBuyWindowBuilder
    {
        //家具購入ウィンドウ
        private FurnitureBuyWindow m_window;

        //ファクトリー
        private UIFactory m_factory;

        //概  要：コンストラクタ
        //引  数：factory_ 家具購入ウィンドウファクトリー
        public FurnitureBuyWindowBuilder( UIFactory factory )
        {
            m_factory = factory;
        }

        //概  要：ウィンドウ作成
        public void CreateWindow()
        {
            m_window = FurnitureBuyWindow.Create();
        }

        //概  要：家具購入マネージャーの設定
        public void SetFurnitureBuyManager()
        {
            m_window.SetFurnitureBuyManager( m_factory.operations.furniture_buy_manager );
        }

        //概  要：家具ステータスプレビュー情報生成機の設定
        public void SetFurnitureStatusPreviewInfoFactory()
        {
            m_window.SetFurnitureStatusPreviewInfoFactory( m_factory.operations.furniture_status_preview_info_factory );
        }

        //概  要：家具倉庫スタックの設定
        public void SetWarehouseStack()
        {
            m_window.SetWarehouseStack( m_factory.operations.furniture_warehouse_stack_acquisition );
        }

        //概  要：戻るボタンを押した際の処理の設定
        public void SetBackButtonCommand()
        {
            m_window.SetBackButtonCommand(() => {
                m_factory.CreateFurnitrueCategorySelectWindow();
            });
        }

        //概  要：商品の設定
        public void SetProducts()
        {
            IFurnitureProductListAcquisition product_list = m_factory.operations.furniture_product_list_acquisition;
            product_list.UpdateStart(() => {
                // The callback may run after the update completes, so products are set only when a
                // window exists.
                if(m_window != null)
                    m_window.SetProducts( product_list.prducts );
            }  );
        }

        //概  要：所持金
        public void SetPossessionG()
        {
            // Unlike SetProducts, the money acquisition is handed to the window as is rather than
            // awaited here.
            m_window.SetPossessionG( m_factory.operations.possession_money_acquisition );
        }

        //概  要：ウィンドウの取得
        //戻り値：家具購入ウィンドウ
        public FurnitureBuyWindow GetWindow()
        {
            return m_window;
        }
    }
}
