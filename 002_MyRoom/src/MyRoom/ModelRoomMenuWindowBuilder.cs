/*
 * Builds the model room menu window, which mirrors the housing menu's navigation. The housing,
 * permission and room change buttons each ask the UIFactory to open that window, and close
 * receives m_factory.finished directly. It also hands the window the go model room manager and
 * fills the model room list when the model room list acquisition's update completes. CreateWindow
 * must be called before every setter except SetModelRooms, since those dereference m_window.
 */
using UnityEngine;

namespace MyRoom
{
    //=================================================================
    //概  要：モデルルームメニューウィンドウビルダー
    //=================================================================
    public class ModelRoomMenuWindowBuilder : IModelRoomMenuWindowBuilder
    {
        //ファクトリー
        private UIFactory m_factory;

        //モデルルームメニューウィンドウ
        private ModelRoomMenuWindow m_window;

        //概  要：コンストラクタ
        //引  数：factory_ モデルルームメニューウィンドウファクトリー
        public ModelRoomMenuWindowBuilder( UIFactory factory )
        {
            m_factory = factory;
        }

        //概  要：ウィンドウ作成
        public void CreateWindow()
        {
            m_window = ModelRoomMenuWindow.Create();
        }

        //概  要：モデルルーム移動マネージャーの設定
        public void SetGoModelRoomManager()
        {
            m_window.SetGoModelRoomManager( m_factory.operations.go_model_room_manager );
        }

        //概  要：ハウジングボタンが押された際の動作を設定
        public void SetHousingButtonCommand()
        {
            m_window.SetHousingButtonCommand(() => {
                m_factory.CreateHousingMenuWindow();
            } );
        }

        //概  要：権限ボタンが押された際の動作を設定
        public void SetPermissionButtonCommand()
        {
            m_window.SetPermissionButtonCommand(() => {
                m_factory.CreatePermissionMenuWindow();
            } );
        }

        //概  要：部屋変更ボタンが押された際の動作を設定
        public void SetRoomChangeButtonCommand()
        {
            m_window.SetRoomChangeButtonCommand(() => {
                m_factory.CreateRoomChangeMenuWindow();
            } );
        }

        //概  要：×ボタンが押された際の動作を設定
        public void SetCloseButtonCommand()
        {
            // finished is read when this setter runs, so the window holds the delegate present at
            // that moment.
            m_window.SetCloseButtonCommand( m_factory.finished );
        }

        //概  要：モデルルーム一覧の設定
        public void SetModelRooms()
        {
            IModelRoomListAcquisition model_room_list =
                m_factory.operations.model_room_list_acquisition;
            model_room_list.UpdateStart(() =>
            {
                // The list comes back through a callback, so filling is skipped if no window
                // exists then.
                if (m_window != null)
                    m_window.SetModelRooms( model_room_list.model_rooms );
            } );
        }

        //概  要：ウィンドウ取得
        //戻り値：モデルルームメニューウィンドウ
        public ModelRoomMenuWindow GetWindow()
        {
            return m_window;
        }
    }
}
