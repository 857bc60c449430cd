/*
 * Reuses the furniture list window builder for the creation menu, changing only the back button so
 * that it returns to the furniture create menu window instead of the housing menu.
 */
using UnityEngine;

namespace MyRoom
{
	//=================================================================
	//概  要：家具リストウィンドウビルダー
	//=================================================================
	public class CreateMenuFurnitureListWindowBuilder : FurnitureListWindowBuilder
	{
		//概  要：コンストラクタ
		//引  数：factory_ 家具リストウィンドウファクトリー
		public CreateMenuFurnitureListWindowBuilder( UIFactory factory ) : base( factory )
		{
		}

		//概  要：戻るボタンが押された際の動作の設定
		public override void SetBackButtonCommand()
		{
			window.SetBackButtonCommand(() => {
                factory.CreateFurnitureCreateMenuWindow();
			} );
		}
	}
}
