/*
 * Builds the housing menu window, the hub from which the other my-room windows are opened. Most
 * button setters register a callback that asks the UIFactory to create the matching window. The
 * close button instead receives m_factory.finished directly. The layout change button first shows
 * a yes/no dialog: a false result rebuilds the housing menu, and a true result hands off to the go
 * layout map manager. CreateWindow must be called before any setter.
 */
using UnityEngine;

namespace MyRoom
{
    //=================================================================
    //概  要：ハウジングメニューウィンドウビルダー
    //=================================================================
    public class HousingMenuWindowBuilder : IHousingMenuWindowBuilder
    {
        //ハウジングメニューウィンドウ
        private HousingMenuWindow m_window;

        //ファクトリー
        private UIFactory m_factory;

        //概  要：コンストラクタ
        //引  数：factory_ ハウジングメニューウィンドウファクトリー
        public HousingMenuWindowBuilder( UIFactory factory )
        {
            m_factory = factory;
        }

        //概  要：ウィンドウ作成
        public void CreateWindow()
        {
            m_window = HousingMenuWindow.Create();
        }

        //概  要：権限ボタンが押された際の動作を設定
        public void SetPermissionButtonCommand()
        {
            // Each lambda calls the factory only when its button is pressed, not while the window
            // is being built.
            m_window.SetPermissionButtonCommand( () => {
                m_factory.CreatePermissionMenuWindow();
            } );
        }

        //概  要：部屋変更ボタンが押された際の動作を設定
        public void SetRoomChangeButtonCommand()
        {
            m_window.SetRoomChangeButtonCommand( () => {
                m_factory.CreateRoomChangeMenuWindow();
            } );
        }

        //概  要：モデルルームボタンが押された際の動作を設定
        public void SetModelRoomButtonCommand()
        {
            m_window.SetModelRoomButtonCommand( () => {
                m_factory.CreateModelRoomMenuWindow();
            } );
        }

        //概  要：×ボタンが押された際の動作を設定
        public void SetCloseButtonCommand()
        {
            // finished is read when this setter runs, so the delegate the window keeps is the one
            // present at that moment.
            m_window.SetCloseButtonCommand( m_factory.finished );
        }

        //概  要：家具リストボタンが押された際の動作を設定
        public void SetFurnitureListButtonCommand()
        {
            m_window.SetFurnitureListButtonCommand(() => {
                m_factory.CreateFurnitureListWindow();
            } );
        }

        //概  要：家具購入ボタンが押された際の動作を設定
        public void SetFurnitureBuyButtonCommand()
        {
            m_window.SetFurnitureBuyButtonCommand(() => {
                m_factory.CreateFurnitrueCategorySelectWindow();
            } );
        }

        //概  要：家具作成ボタンが押された際の動作を設定
        public void SetFurnitureCreateButtonCommand()
        {
            m_window.SetFurnitureCreateButtomCommand(() => {
                m_factory.CreateFurnitureCreateMenuWindow();
            } );
        }

        //概  要：家具売却ボタンが押された際の動作を設定
        public void SetFurnitureSaleButtonCommand()
        {
            m_window.SetFurnitureSaleButtonCommand(() => {
                m_factory.CreateFurnitureSaleWindow();
            } );
        }

        //概  要：家具契約ボタンが押された際の動作を設定
        public void SetChangeLayoutButtonCommand()
        {
            m_window.SetChangeLayoutButtonCommand(() => {
                // After the result callback come a string-table entry, the object found at
                // GameConstants.UI_ROOT_PATH, one note string, an array of two more notes, and the
                // yes and no labels.
                YesNoWindowWithMultiMessage.Create(
                    (result) => {
                        if(result == false)
                        {
                            //処理を中止し、ハウジングメニューを表示
                            m_factory.CreateHousingMenuWindow();
                            // Returning here means the layout map move below runs only when result
                            // is true.
                            return;
                        }

                        //レイアウトマップへ移動
                        m_factory.operations.go_layout_map_manager.GoLayoutMap((go_layout_map_result) => {
                        });
                    },
                    StringTable.Get((StringTable.TableData)0x699E1A9B),
                    GameObject.Find( GameConstants.UI_ROOT_PATH ),
                    StringTable.GetStringTable( StringTable.TableData.MYROOM_Import_Note2 ),
                    new string[]{
                        StringTable.GetStringTable( StringTable.TableData.MYROOM_Import_Note3 ),
                        StringTable.GetStringTable( StringTable.TableData.MYROOM_Import_Note4 )
                    },
                    StringTable.GetStringTable( StringTable.TableData.COMMON_YES ),
                    StringTable.GetStringTable( StringTable.TableData.COMMON_NO )
                );
            } );
        }

        //概  要：ウィンドウ取得
        //戻り値：ハウジングメニューウィンドウ
        public HousingMenuWindow GetWindow()
        {
            return m_window;
        }
    }
}
