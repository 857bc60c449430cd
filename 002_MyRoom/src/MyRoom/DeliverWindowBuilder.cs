/*
 * Builds the delivery window. It creates the window, hands it the deliver manager from the
 * factory's operations, fills in the delivery items when the item list acquisition finishes
 * updating, and makes cancel go back to the recipe select window. CreateWindow has to run first,
 * because SetDeliverManager and SetCancelButtonCommand dereference m_window.
 */
namespace MyRoom
{
    //=================================================================
    //概  要：配達ウィンドウビルダー
    //=================================================================
    public class DeliverWindowBuilder : IDeliverWindowBuilder
    {
        //配達ウィンドウ
        private DeliverWindow m_window;

        //ファクトリー
        private UIFactory m_factory;

        //概  要：コンストラクタ
        //引  数：factory_ 配達ウィンドウファクトリー
        public DeliverWindowBuilder(UIFactory factory)
        {
            m_factory = factory;
        }

        //概  要：ウィンドウ作成
        public void CreateWindow()
        {
            m_window = DeliverWindow.Create();
        }

        //概  要：デリバリーマネージャーの設定
        public void SetDeliverManager()
        {
            m_window.SetDeliverManager(m_factory.operations.deliver_manager);
        }

        //概  要：配達アイテムの設定
        public void SetDeliverItems()
        {
            IDeliverItemListAcquisition deliver_item_list = m_factory.operations.deliver_item_list_acquisition;
            deliver_item_list.UpdateStart(() => 
            {
                // The item list is delivered through a callback, so the window is filled only if
                // one exists when the callback runs.
                if (m_window != null)
                    m_window.SetDeliverItems( deliver_item_list.deliver_items );
            } );
        }

        //概  要：キャンセルボタンを押した際の処理の設定
        public void SetCancelButtonCommand()
        {
            m_window.SetCancelButtonCommand(() => 
            {
                m_factory.CreateRecipeSelectWindow();
            } );
        }

        //概  要：ウィンドウの取得
        //戻り値：配達ウィンドウ
        public DeliverWindow GetWindow()
        {
            return m_window;
        }
    }
}
