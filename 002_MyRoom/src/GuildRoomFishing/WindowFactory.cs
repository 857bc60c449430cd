/*
 * Fishing window factory: root builds the main window, passes it the client's managers and texts,
 * and fills in seeds once they arrive; seed_select first refreshes accepted items from the server,
 * then opens the paired bag and step selection windows or an OK window leading back to root; other
 * types go to the base factory.
 */
using UnityEngine;

namespace GuildRoomFishing {
public class WindowFactory : GuildRoomField.WindowFactory
{
	private UIClient m_client;
	/// <summary>
	/// Write-only; keeps the fishing client in m_client for its harvest manager and also sets
	/// base.client, which the rest of the class reads, so assign it before CreateWindow, as
	/// UIClient does.
	/// </summary>
	public new UIClient client
	{
		set
		{
			m_client = value;
			base.client = value;
		}
	}

	public override void CreateWindow(int window_type)
	{
		//メインウィンドウ
		if (window_type == (int)GuildRoomField.WindowFactory.WindowType.root) {
			var window = CommonApiBase.CreateUi(base.client.gameObject, GameConstants.UI_ROOT_PATH, GuildRoomField.MainWindow.kResourcePath, false).GetComponent<GuildRoomField.MainWindow>();
			window.SetWindowFactory(this);
			window.SetFrameSelectManager(base.client.select_frame_manager);

			//設定したマネージャーを渡す
			window.SetPlantManager(base.client.plant_manager);
			window.SetText(base.client.text_manager);

			//ヘルプボタン
			window.SetHelpBookElement(UiWindowNameEnum.GuildBaseY);

			//右側ウインドが出ていた場合デフォルト表示時には消す
			window.CloseRightWindow();

			window.title_text = base.client.text_manager.mightiness_info;
			window.SetFrameSituations(base.client.frame_manager.situations);

			//情報の更新
            base.client.seed_manager.GetSeeds((GuildRoomField.PossessionSeedInfo[] result) => {
                // The seeds arrive later and the window may be gone by then; a destroyed Unity
                // object compares equal to null, which skips the update.
                if (window == null){
                    return;
                }
                window.SetPossessionSeeds(result);
            });

		//シード選択ウインドウ
		} else if (window_type == (int)GuildRoomField.WindowFactory.WindowType.seed_select) {

			m_client.harvest_manager.UpdateAcceptItems((ServerApiResult result) => {
			    if (result == ServerApiResult.GAMEAPIRESULT_OK) {

			       	// 展開中の動的シード選択ウインド表示
			       	if (base.client.select_frame_manager.situation.harvest_items != null && base.client.select_frame_manager.situation.harvest_items.Count > 0) {
				        var bag_window = CommonApiBase.CreateUi(base.client.gameObject, GameConstants.UI_ROOT_PATH, GuildRoomField.HarvestItemSelectBagWindow.kResourcePath, false).GetComponent<GuildRoomField.HarvestItemSelectBagWindow>();

				        // ステップ表示のシード選択ウインド表示
				        var window = CommonApiBase.CreateUi(base.client.gameObject, GameConstants.UI_ROOT_PATH, GuildRoomField.HarvestItemSelectWindow.kResourcePath, false).GetComponent<GuildRoomField.HarvestItemSelectWindow>();

				        // The two windows hold references to each other, and the bag window gets
				        // this factory and the harvest manager before it takes focus.
				        bag_window.harvest_item_select_window = window;
				        bag_window.mightiness_name = base.client.text_manager.mightiness_name;
				        bag_window.close_message = StringTable.GetStringTable(StringTable.TableData.sys_oth4840);
				        bag_window.factory = this;
				        bag_window.harvest_manager = m_client.harvest_manager;
				        window.harvest_item_select_bag_window = bag_window;
				        window.harvest_manager = base.client.harvest_manager;
				        bag_window.SetFocus();
			        } else {
				        //素材なしのとき
                        CreateOKWindow(() => {
                            // After OK, the root window is rebuilt only once AllDestroy calls
                            // back.
                            base.client.harvest_manager.AllDestroy(() => {
					            CreateWindow((int)GuildRoomField.WindowFactory.WindowType.root);
				            });
                        }, base.client.text_manager.mightiness_name, base.client.text_manager.not_item_message);
			        }
			    }else{
                    // Any result other than GAMEAPIRESULT_OK shows an error OK window that also
                    // returns to root.
                    CreateOKWindow(() => {
				        CreateWindow((int)GuildRoomField.WindowFactory.WindowType.root);
                    }, StringTable.GetStringTable(StringTable.TableData.sys_oth4873), StringTable.GetStringTable(StringTable.TableData.sys_oth4874));
			    }
			});
		} else {
			base.CreateWindow(window_type);
		}
	}
}
}
