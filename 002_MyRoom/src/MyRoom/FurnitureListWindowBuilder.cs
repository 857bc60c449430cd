/*
 * Base builder for the furniture list window. It creates the window, gives it the status preview
 * info factory, fills it from the furniture list acquisition once that finishes updating, and
 * sends the back button to the housing menu. The protected window and factory properties expose
 * the private fields to subclasses. SetBackButtonCommand is virtual, so a subclass can change only
 * where back leads.
 */
using UnityEngine;

namespace MyRoom
{
	//=================================================================
	//概  要：家具リストウィンドウビルダー
	//=================================================================
	public class FurnitureListWindowBuilder : IFurnitureListWindowBuilder
	{
		//家具リストウィンドウ
		private FurnitureListWindow m_window;

		//ファクトリー
		private UIFactory   m_factory;

        //概  要：ウィンドウ取得
        protected FurnitureListWindow window
        {
            get{ return m_window; }
        }

        //概  要：ファクトリー取得
        protected UIFactory factory
        {
            get{ return m_factory; }
        }

		//概  要：コンストラクタ
		//引  数：factory_ 家具リストウィンドウファクトリー
		public FurnitureListWindowBuilder( UIFactory factory )
		{
            m_factory = factory;
		}

		//概  要：ウィンドウ作成
		public void CreateWindow()
		{
            m_window = FurnitureListWindow.Create();
		}

		//概  要：家具ステータスプレビュー情報生成機の設定
		public void SetFurnitureStatusPreviewInfoFactory()
		{
			m_window.SetFurnitureStatusPreviewInfoFactory( m_factory.operations.furniture_status_preview_info_factory );
		}

		//概  要：家具リストの設定
		public void SetFurnitures()
		{
			IFurnitureListAcquisition furniture_list = m_factory.operations.furniture_list_acquisition;
			// The list callback reads through the window property and skips filling when no window
			// was created.
			furniture_list.UpdaetStart(() => {
				if( window != null )
					window.SetFurnitures( furniture_list.furnitures );
			} );
		}

		//概  要：戻るボタンが押された際の動作の設定
		public virtual void SetBackButtonCommand()
		{
			m_window.SetBackButtonCommand(() => {
                m_factory.CreateHousingMenuWindow();
			} );
		}

		//概  要：ウィンドウ取得
		//戻り値：家具リストウィンドウ
		public FurnitureListWindow GetWindow()
		{
			return m_window;
		}
	}
}
