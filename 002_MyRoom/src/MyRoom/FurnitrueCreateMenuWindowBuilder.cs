/*
 * Builds the furniture create menu window. It passes the window the accept manager, the warehouse
 * stack, the housing level and the creating-recipe list acquisitions from the factory's
 * operations. It then wires each button to a factory call that opens the next screen. CreateWindow
 * must be called before any setter, because all of them dereference m_window. The two create
 * buttons open the same category select window and differ only in the category they pass, MATERIAL
 * or CURRENCY. That window's builder copies this category into its category list request.
 */
using UnityEngine;

namespace MyRoom
{
    //=================================================================
    //概  要：家具ウィンドウビルダー
    //=================================================================
    public class FurnitrueCreateMenuWindowBuilder : IFurnitureCreateMenuWindowBuilder
    {
        //家具作成メニューウィンドウ
        private FurnitureCreateMenuWindow m_window;

        //ファクトリー
        private UIFactory m_factory;

        //概  要：コンストラクタ
        //引  数：factory_ 家具作成メニューウィンドウファクトリー
        public FurnitrueCreateMenuWindowBuilder(UIFactory factory)
        {
            m_factory = factory;
        }

        //概  要：ウィンドウ作成
        public void CreateWindow()
        {
            m_window = FurnitureCreateMenuWindow.Create();
        }

        //概  要：家具作成承認マネージャーの設定
        public void SetCreateFurnitureAcceptManager()
        {
            m_window.SetCreateFurnitureAcceptManager(m_factory.operations.create_furniture_accept_manager);
        }

        //概  要：家具倉庫スタックの設定
        public void SetWarehouseStack()
        {
            // The acquisition object itself is passed rather than its data, leaving the window to
            // read from it.
            m_window.SetWarehouseStack(m_factory.operations.furniture_warehouse_stack_acquisition);
        }

        //概  要：ハウジングレベルの設定
        public void SetHousingLevel()
        {
            m_window.SetHousingLevel(m_factory.operations.housing_level_acquisition);
        }

        //概  要：作るリストボタンを押した際の処理の設定
        public void SetFurnitureListButtonCommand()
        {
            m_window.SetFurnitureListButtonCommand(() => 
            {
                m_factory.CreateCreateMenuFurnitureListWindowBuilder();
            });
        }

        //概  要：生産状況の設定
        public void SetProductionSituation()
        {
            m_window.SetProductionSituation(m_factory.operations.creating_recipe_list_acquisition);
        }

        //概  要：閉じるボタンを押した際の処理の設定
        public void SetCloseButtonCommand()
        {
            m_window.SetCloseButtonCommand(() => 
            {
                // Closing goes back to the housing menu rather than calling the factory's
                // finished.
                m_factory.CreateHousingMenuWindow();
            } );
        }

        //概  要：素材で作るボタンの処理の設定
        public void SetFurnitureCreateButton_Material_Command()
        {
            m_window.SetFurnitureCreateButton_Material_Command(() => {
                // MATERIAL here and CURRENCY below pick which category the category select window
                // asks its list acquisition for.
                m_factory.CreateCreateCategorySelectWindow( MyRoomRecipeCategoryElement.CATEGORY.MATERIAL );
            } );
        }

        //概  要：ゴールドで作るボタンの処理の設定
        public void SetFurnitureCreateButton_Gold_Command()
        {
            m_window.SetFurnitureCreateButton_Gold_Command( () => {
                m_factory.CreateCreateCategorySelectWindow( MyRoomRecipeCategoryElement.CATEGORY.CURRENCY );
            } );
        }
        
        //概  要：ウィンドウの取得
        //戻り値：家具作成メニューウィンドウ
        public FurnitureCreateMenuWindow GetWindow()
        {
            return m_window;
        }
    }
}
