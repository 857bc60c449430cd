/*
 * Builds the furniture sale window. The sale manager and the status preview info factory are
 * assigned directly. The garage furniture list and the possession money are each fetched through
 * an acquisition and written to the window in its completion callback. Back returns to the housing
 * menu. CreateWindow must run before SetSaleManager, the preview setter and the back button
 * setter, which dereference m_window.
 */
namespace MyRoom
{
    //=================================================================
    //概  要：家具売却ウィンドウビルダー
    //=================================================================
	public class FurnitureSaleWindowBuilder : IFurnitureSaleWindowBuilder
	{
		//家具売却ウィンドウ
		private FurnitureSaleWindow m_window;

		//ファクトリー
		private UIFactory m_factory;

		//概  要：コンストラクタ
		//引  数：factory_ 家具売却ウィンドウファクトリー
		public FurnitureSaleWindowBuilder( UIFactory factory )
		{
			m_factory = factory;
		}

		//概  要：ウィンドウ作成
		public void CreateWindow()
		{
			m_window = FurnitureSaleWindow.Create();
		}

		//概  要：家具売却マネージャー設定
		public void SetSaleManager()
		{
			m_window.sale_manager = m_factory.operations.furniture_sale_manager;
		}

		//概  要：家具ステータスプレビュー情報生成機の設定
		public void SetFurnitureStatusPreviewInfoFactory()
		{
			m_window.SetFurnitureStatusPreviewInfoFactory( m_factory.operations.furniture_status_preview_info_factory );
		}

		//概  要：家具リストの設定
		public void SetFurnitures()
		{
			IFurnitureListAcquisition garage_furniture_acquisition =
                m_factory.operations.garage_furniture_acquisition;

			// Uses garage_furniture_acquisition rather than furniture_list_acquisition; both share
			// the IFurnitureListAcquisition interface.
			garage_furniture_acquisition.UpdaetStart(() => {
				if( m_window == null )
					return;
				m_window.SetFurnitures( garage_furniture_acquisition.furnitures );
			} );
		}

		//概  要：戻るボタンが押された際の動作の設定
		public void SetBackButtonCommand()
		{
			m_window.SetBackButtonCommand(() => {
                m_factory.CreateHousingMenuWindow();
			} );
		}

		//概  要：所持金の設定
		public void SetPossessionMoney()
		{
            IPossessionMoneyAcquisition possession_money
                = m_factory.operations.possession_money_acquisition;
            
            // The money is pushed to the window with SetGP, and only if a window exists when the
            // callback runs.
            possession_money.UpdateStart(() => {
				if( m_window != null )
					m_window.SetGP( possession_money.possession_money );
            } );
		}

		//概  要：ウィンドウ取得
		//戻り値：家具売却ウィンドウ
		public FurnitureSaleWindow GetWindow()
		{
			return m_window;
		}
	}
}
