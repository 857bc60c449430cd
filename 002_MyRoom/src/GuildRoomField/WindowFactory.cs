/*
 * Drives the guild field UI as a chain of windows, each picked by an integer number passed to
 * CreateWindow. Each case builds one window, or starts one server or manager call, and gives it a
 * callback that calls CreateWindow again with the next number. All cases read their data and
 * managers from the UIClient held in m_client, so client must be set before the first CreateWindow
 * call. CreateOKWindow, CreateYesNoWindow and CreateShorteningItemBuyResultWindow are shared
 * builders used by several cases.
 */
using UnityEngine;

namespace GuildRoomField
{
	/// <summary>
	/// ウィンドウ生成クラス。
	/// </summary>
	public class WindowFactory : MonoBehaviour, IWindowFactory
	{
		/// <summary>
		/// ウィンドウタイプ (CreateWindow の番号).
		/// </summary>
		public enum WindowType
		{
			/// <summary>メインウィンドウ.</summary>
			root = 0,
			/// <summary>回収アイテム選択ウィンドウ.</summary>
			seed_select = 1,
			/// <summary>時間短縮アイテム選択ウィンドウ.</summary>
			shortening_item = 2,
			/// <summary>種購入ウィンドウ.</summary>
			RECOIL_WINDOW = 10,
		}

		/// <summary>
		/// Both window resource paths are used as the prefab path passed to CommonApiBase.CreateUi
		/// by CreateOKWindow and CreateYesNoWindow: the windows' own default prefabs.
		/// </summary>
		private static readonly string kOKWindow = "OKWindowWithMultiMessage";
		/// <summary>
		/// Unlike kOKWindow, this path comes from R instead of a string literal.
		/// </summary>
		private static readonly string kYesNoWindow = R.ui_yes_no_with_multi_message;

		/// <summary>
		/// Every case in CreateWindow dereferences this without a null check.
		/// </summary>
		private UIClient m_client = null;

		/// <summary>
		/// クライアント。
		/// </summary>
		public UIClient client
		{
			// Only this class and subclasses can read the client, while any caller may assign it.
			protected get
			{
				return m_client;
			}
			set
			{
				m_client = value;
			}
		}

		/// <summary>
		/// ウィンドウ生成。
		/// </summary>
		/// <param name="window_type">ウィンドウタイプ。</param>
		public virtual void CreateWindow( int window_type )
		{
			// Numbers with no case here, such as 6 or 11, fall through the switch and create
			// nothing. The WindowType enum names only 0, 1, 2 and 10.
			switch( window_type )
			{
			// メインウィンドウ。
			case 0:
				{
					// The main window is parented under the client's GameObject, while most other
					// cases use this factory's own GameObject.
					MainWindow window = CommonApiBase.CreateUi( m_client.gameObject, GameConstants.UI_ROOT_PATH,
						MainWindow.kResourcePath, false ).GetComponent<MainWindow>();
					window.title_text = m_client.text_manager.mightiness_info;
					window.SetWindowFactory( this );
					window.SetText( m_client.text_manager );
					window.SetFrameSelectManager( m_client.select_frame_manager );
					window.SetHarvestManager( m_client.harvest_manager );
					window.SetPlantManager( m_client.plant_manager );
					window.SetFrameSituations( m_client.frame_manager.situations );
					// Seeds arrive through a callback, possibly after the window was closed, so
					// the window is checked against null before use.
					m_client.seed_manager.GetSeeds( ( result ) =>
					{
						if( window != null )
						{
							window.SetPossessionSeeds( result );
						}
					} );
					window.SetHelpBookElement( UiWindowNameEnum.GuildFarm );
					window.CloseRightWindow();
				}
				break;
			// 回収ウィンドウ。
			case 1:
				// The bag and select windows open only when the selected frame has at least one
				// harvest item. A null or empty list shows a message instead.
				if( m_client.select_frame_manager.situation.harvest_items != null
					&& m_client.select_frame_manager.situation.harvest_items.Count > 0 )
				{
					HarvestItemSelectBagWindow bag_window = CommonApiBase.CreateUi( m_client.gameObject, GameConstants.UI_ROOT_PATH,
						HarvestItemSelectBagWindow.kResourcePath, false ).GetComponent<HarvestItemSelectBagWindow>();
					HarvestItemSelectWindow select_window = CommonApiBase.CreateUi( m_client.gameObject, GameConstants.UI_ROOT_PATH,
						HarvestItemSelectWindow.kResourcePath, false ).GetComponent<HarvestItemSelectWindow>();
					// The two windows keep references to each other, so both must be created
					// before either is linked.
					bag_window.harvest_item_select_window = select_window;
					bag_window.mightiness_name = m_client.text_manager.mightiness_name;
					select_window.harvest_item_select_bag_window = bag_window;
					select_window.harvest_manager = m_client.harvest_manager;
					bag_window.SetFocus();
					bag_window.harvest_manager = m_client.harvest_manager;
					bag_window.factory = this;
					bag_window.close_message = StringTable.GetStringTable( StringTable.TableData.FARM_HARVEST_SELETE_BAG_CLOSE_MESSAGE );
				}
				else
				{
					// After OK, every harvest object is destroyed first, and only when that
					// finishes does the main window return.
					CreateOKWindow( () =>
					{
						m_client.harvest_manager.AllDestroy( () =>
						{
							CreateWindow( 0 );
						} );
					} ,m_client.text_manager.mightiness_name,
					m_client.text_manager.not_item_message );
				}
				break;
			// 時短アイテム選択。
			case 2:
				{
					ShorteningItemWindow window = CommonApiBase.CreateUi( gameObject, GameConstants.UI_ROOT_PATH,
						ShorteningItemWindow.kResourcePath, false ).GetComponent<ShorteningItemWindow>();
					window.bar_name_text = m_client.text_manager.shortening_title;
					window.finish_time = m_client.select_frame_manager.situation.finish_time;
					// The item data is only valid after the manager's Update completes, so all
					// setup of the window happens inside this callback.
					m_client.shortening_item_manager.Update( () =>
					{
						ShorteningBar.BarMetaData shortening_item = m_client.shortening_item_manager.item;
						// The selected item's ids and bag and garage counts are copied into the
						// selection manager before the window null check. Later cases such as 3, 4
						// and 5 read them even if this window is gone.
						m_client.select_shortening_item_manager.item_id = shortening_item.item_id;
						m_client.select_shortening_item_manager.uid_bag = shortening_item.uid_bag;
						m_client.select_shortening_item_manager.uid_garage = shortening_item.uid_garage;
						m_client.select_shortening_item_manager.amount_bag = shortening_item.amount_bag;
						m_client.select_shortening_item_manager.amount_garage = shortening_item.amount_garage;
						if( window == null )
						{
							return;
						}
						window.SetShorteningItem( shortening_item.item_id );
						window.SetPossessionAmount( shortening_item.amount );
						window.callback = ( result ) =>
						{
							if( result )
							{
								m_client.select_shortening_item_manager.use_amount = window.use_amount;
								// If enough are owned, the flow goes straight to shortening (7).
								// Otherwise it goes to direct purchase (5). For example, owning 3
								// and choosing 5 goes to 5.
								if( shortening_item.amount >= window.use_amount )
								{
									CreateWindow( 7 );
								}
								else
								{
									CreateWindow( 5 );
								}
							}
							else
							{
								CreateWindow( 0 );
							}
						};
					} );
				}
				break;
			// 時短アイテム使用。
			case 3:
				{
					// Case 3 and case 4 build the same window and differ only in the button text
					// and where a confirm leads. Here a confirm leads to shortening (7), and in
					// case 4 it leads to purchase (5).
					ShorteningItemUseWindow window = CommonApiBase.CreateUi( gameObject, GameConstants.UI_ROOT_PATH,
						ShorteningItemUseWindow.kResourcePath, false ).GetComponent<ShorteningItemUseWindow>();
					window.bar_name_text = m_client.text_manager.shortening_title;
					window.finish_time = m_client.select_frame_manager.situation.finish_time;
					window.SetShorteningItem( m_client.select_shortening_item_manager.item_id );
					window.use_button_text = StringTable.GetStringTable( StringTable.TableData.SHORTENING_USE );
					window.callback = ( result ) =>
					{
						if( result )
						{
							CreateWindow( 7 );
						}
						else
						{
							CreateWindow( 2 );
						}
					};
				}
				break;
			// 急成長の指輪購入
			case 4:
				{
					ShorteningItemUseWindow window = CommonApiBase.CreateUi( gameObject, GameConstants.UI_ROOT_PATH,
						ShorteningItemUseWindow.kResourcePath, false ).GetComponent<ShorteningItemUseWindow>();
					window.bar_name_text = m_client.text_manager.shortening_title;
					window.finish_time = m_client.select_frame_manager.situation.finish_time;
					window.SetShorteningItem( m_client.select_shortening_item_manager.item_id );
					window.use_button_text = StringTable.GetStringTable( StringTable.TableData.SHORTENING_BUY );
					window.callback = ( result ) =>
					{
						if( result )
						{
							CreateWindow( 5 );
						}
						else
						{
							CreateWindow( 2 );
						}
					};
				}
				break;
			// 時短アイテム直接購入。
			case 5:
				{
					// The variable is declared before Create so the result callback can capture it
					// and read the product fields after the dialog closes.
					ACShopDirectPurchaseWindow window = null;
					window = ACShopDirectPurchaseWindow.Create( ( result ) =>
					{
						if( result == GameConstants.WindowResult.OK )
						{
							// A successful purchase opens the result window, whose OK continues to
							// shortening (7).
							CreateShorteningItemBuyResultWindow( window.product_name, window.product_stack,
								window.product_buy_amount, m_client.select_shortening_item_manager.item_id,
								m_client.select_shortening_item_manager.shortage_amount );
						}
						else
						{
							CreateWindow( 2 );
						}
					}, IndividualWebItemBuyDialog.ProductSituationCodeType.farm,
					m_client.select_shortening_item_manager.item_id,
					m_client.select_shortening_item_manager.shortage_amount );
					// The dialog is reparented under this factory's transform after creation.
					window.transform.parent = transform;
				}
				break;
			case 7:
				// OK returns to the main window, GAMEAPIRESULT_FAIL shows the limit message (8),
				// and any other result shows case 9's message. Both messages lead back to item
				// selection (2).
				m_client.shorten_manager.Shorten( ( shorten_result ) =>
				{
					if( shorten_result == ServerApiResult.GAMEAPIRESULT_OK )
					{
						CreateWindow( 0 );
					}
					else if( shorten_result == ServerApiResult.GAMEAPIRESULT_FAIL )
					{
						CreateWindow( 8 );
					}
					else
					{
						CreateWindow( 9 );
					}
				} );
				break;
			case 8:
				{
					OKWindowWithMultiMessage.Create( () =>
					{
						CreateWindow( 2 );
					}, StringTable.GetStringTable( StringTable.TableData.GRAVITY_LIMIT_TITLE )
					, StringTable.GetStringTable( StringTable.TableData.GRAVITY_LIMIT_MESSAGE ) );
				}
				break;
			case 9:
				{
					OKWindowWithMultiMessage.Create( () =>
					{
						CreateWindow( 2 );
					}, StringTable.GetStringTable( StringTable.TableData.GRAVITY_LIMIT_TITLE )
					, StringTable.GetStringTable( StringTable.TableData.ITS_ALEADY_RESULT_MESSAGE ) );
				}
				break;
			// 購入ウィンドウ。
			case 10:
				{
					SeedBuyWindow window = CommonApiBase.CreateUi( gameObject, GameConstants.UI_ROOT_PATH,
						SeedBuyWindow.kResourcePath, false ).GetComponent<SeedBuyWindow>();
					window.left_title_text = m_client.text_manager.item_buy_title;
					window.right_title_text = m_client.text_manager.item_detail;
					// Money and not-owned seeds are fetched separately. Each callback checks that
					// the window still exists before filling it.
					m_client.my_data_manager.GetMoney( ( result ) =>
					{
						if( window != null )
						{
							window.SetPossessionG( result );
						}
					} );
					m_client.seed_manager.GetNotPossessionSeeds( ( result ) =>
					{
						if( window != null )
						{
							window.SetSeeds( result, m_client.plant_manager.item_id );
						}
					} );
					window.callback = ( result ) =>
					{
						if( result )
						{
							// Choosing a seed from the shop sets item_uid to 0 before planting is
							// confirmed (12).
							m_client.plant_manager.item_id = window.select_seed;
							m_client.plant_manager.item_uid = 0;
							CreateWindow( 12 );
						}
						else
						{
							CreateWindow( 0 );
						}
					};
				}
				break;
			// 植える。
			case 12:
				CreateYesNoWindow( ( result ) =>
				{
					if( result )
					{
						// Planting runs only after Yes. GAMEAPIRESULT_OK leads to the success
						// message (13), and any other result to the failure message (14).
						m_client.plant_manager.Plant( ( plant_result ) =>
						{
							if( plant_result == ServerApiResult.GAMEAPIRESULT_OK )
							{
								CreateWindow( 13 );
							}
							else
							{
								CreateWindow( 14 );
							}
						} );
					}
					else
					{
						CreateWindow( 0 );
					}
				} ,m_client.text_manager.mightiness_info
				, m_client.text_manager.GetItemCheckMessage(m_client.plant_manager.item_id)
				, StringTable.GetStringTable( StringTable.TableData.KEY_YES ), StringTable.GetStringTable( StringTable.TableData.KEY_NO ) );
				break;
			// 種付け完了。
			case 13:
				CreateOKWindow( () =>
				{
					CreateWindow( 0 );
				} ,m_client.text_manager.mightiness_info,
				m_client.text_manager.GetItemSetSuceesMessage(m_client.plant_manager.item_id));
				break;
			// 種付け失敗。
			case 14:
				CreateOKWindow( () =>
				{
					CreateWindow( 0 );
				} ,m_client.text_manager.mightiness_info,
				m_client.text_manager.item_set_filure_message);
				break;
			}
		}

		/// <summary>
		/// 時短アイテム購入結果ウィンドウ生成。
		/// </summary>
		/// <param name="name">アイテム名。</param>
		/// <param name="stack">購入した回数。</param>
		/// <param name="amount">アイテム所持回数。</param>
		/// <param name="item_id">アイテムID。</param>
		/// <param name="use_amount">使用した回数。</param>
		/// <returns>生成したウィンドウ。</returns>
		protected ShorteningItemBuyResultWindow CreateShorteningItemBuyResultWindow(
			string name,int stack,int amount,int item_id,int use_amount)
		{
			// Used by case 5 after a successful direct purchase.
			ShorteningItemBuyResultWindow window = CommonApiBase.CreateUi( gameObject, GameConstants.UI_ROOT_PATH,
				ShorteningItemBuyResultWindow.kResourcePath, false ).GetComponent<ShorteningItemBuyResultWindow>();
			window.SetCommodity( name , stack,amount, item_id );
			// The total passed is stack times amount. For example, stack 2 and amount 5 give 10,
			// alongside the amount to use.
			window.SetAmount( stack * amount, use_amount );

            // Callback指定したらOKボタン押下でCallbackが呼ばれるごに変更。
            window.callback = () =>
			{
				// Closing the result with OK always continues to shortening (7).
				CreateWindow( 7 );
			};
			return window;
		}

        /// <summary>
        /// OKWindow生成。
        /// </summary>
        /// <param name="dst">OK選択した結果の遷移先のデリゲート。</param>
        /// <param name="title_text">ウィンドウタイトルテキスト。</param>
        /// <param name="message_text">メッセージテキスト。</param>
        /// <returns>生成したウィンドウ。</returns>
        protected OKWindowWithMultiMessage CreateOKWindow( System.Action dst, string title_text, string message_text)
        {
            // Both message builders create the window under this factory's GameObject, fill only
            // message row 0, and store dst as the callback run on the player's choice.
            OKWindowWithMultiMessage window = CommonApiBase.CreateUi(gameObject, GameConstants.UI_ROOT_PATH,
                kOKWindow, false).GetComponent<OKWindowWithMultiMessage>();
            // タイトル。
            window.title_label_text = title_text;
			// メッセージテキスト。
			window.SetMessageLabelText( 0, message_text );
			// OK選択した後に遷移する先を指定。
			window.call_back = dst;
			return window;
        }

		/// <summary>
		/// YesNoWindow生成。
		/// </summary>
		/// <param name="dst">OK選択した結果の遷移先のデリゲート。</param>
		/// <param name="title_text">ウィンドウタイトルテキスト。</param>
		/// <param name="message_text">メッセージテキスト。</param>
		/// <param name="yes_text">yesボタンのテキスト。</param>
		/// <param name="no_text">noボタンのテキスト。</param>
		/// <returns>生成したウィンドウ。</returns>
		protected YesNoWindowWithMultiMessage CreateYesNoWindow( System.Action<bool> dst, string title_text,
			string message_text, string yes_text, string no_text )
		{
			// dst receives the choice as a bool, which case 12 uses to branch between planting and
			// returning to the main window.
			YesNoWindowWithMultiMessage window = CommonApiBase.CreateUi( gameObject, GameConstants.UI_ROOT_PATH,
				kYesNoWindow, false ).GetComponent<YesNoWindowWithMultiMessage>();
			// タイトル。
			window.title_label_text = title_text;
			// メッセージテキスト。
			window.SetMessageLabelText( 0, message_text );
			// Yesボタンのテキスト。
			window.yes_button_label_text = yes_text;
			// Noボタンのテキスト。
			window.no_button_label_text = no_text;
			// 選択した後に遷移する先を指定。
			window.call_back = dst;
			return window;
		}
	}
}
