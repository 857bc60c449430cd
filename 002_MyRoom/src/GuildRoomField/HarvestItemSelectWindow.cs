/*
 * Windows for receiving flowerbed harvest rewards, built on the challenge dungeon reward windows.
 * Create instantiates the accept prefab under a parent, injects the harvest manager, then calls
 * Init. AcceptTask passes the chosen count to the manager and waits on the server request behind a
 * connect dialog. On success it reports ACCEPT_SUCCESS and destroys itself. On failure it shows a
 * notice, and closing that notice reports the same result. The bag window asks for confirmation
 * before closing unless nothing is left. It then clears the harvest through the manager, shows a
 * closing notice, opens the root window and destroys both windows.
 */
using System;
using System.Collections;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace GuildRoomField
{
	/// <summary>
	/// 収穫物の受け取りウィンドウ
	/// </summary>
	public class HarvestItemSelectAcceptWindow : ChallengeDungeonRewardAcceptWindow
	{
		IHarvestManager m_harvest_manager = null;

		/// <summary>
		/// データを初期化して、ウインドウアニメーションを再生する
		/// </summary>
		/// <param name="callback">ウインドウの結果を通知するコールバック</param>
		/// <param name="in_item">入手アイテム</param>
		public static HarvestItemSelectAcceptWindow Create (System.Action<GameConstants.WindowResult> callback, CatalogItemInfo in_item, IHarvestManager harvest_manager, GameObject parent)
		{
			HarvestItemSelectAcceptWindow result = CommonApi.CreateUi (parent, GameConstants.UI_ROOT_PATH, "Prefabs/window_harvest_select_accept", false).GetComponent<HarvestItemSelectAcceptWindow> ();
			// The manager is assigned before Init runs.
			result.harvest_manager = harvest_manager;

			result.Init (callback, in_item, 0);
			return result;
		}

		public IHarvestManager harvest_manager{
			set{
				m_harvest_manager = value;
			}
		}

		/// <summary>
		/// 報酬を受け取る時の処理
		/// </summary>
		protected override IEnumerator AcceptTask (bool to_garage)
		{
			// A call made while one is already running ends immediately.
			if (this.isExecuting) {
				yield break;
			}
			this.isExecuting = true;

			m_harvest_manager.accept_request_amount = now_count;

			// Starts as a failure, so if the callback never fires, the failure branch is taken.
			ServerApiResult accept_result = ServerApiResult.GAMEAPIRESULT_FAIL;
			CommonUtilBase.CreateConnectDialog ();
			object accept = m_harvest_manager.Accept((ServerApiResult result)=>{
				accept_result = result;
			}, to_garage);

			// The coroutine resumes only after the object returned by Accept completes. Until then
			// the connect dialog stays up.
			yield return accept;
			CommonUtilBase.DeleteConnectDialog ();

			if (accept_result == ServerApiResult.GAMEAPIRESULT_OK) {
				this.window_result.Invoke(GameConstants.WindowResult.ACCEPT_SUCCESS);
				UnityEngine.Object.Destroy(this.gameObject);
				yield break;
			}

			string message_content;
			// Stack overflow and weight over both count as a full destination. The text depends on
			// where the items were going: the garage gives the inventory-full message, and
			// otherwise the sack-full message is used.
			if (accept_result == ServerApiResult.GAMEAPIRESULT_INVENTRY_STACK_OVERFLOW || accept_result == ServerApiResult.GAMEAPIRESULT_INVENTRY_WEIGHT_OVER) {
				if (to_garage) {
					message_content = StringTable.GetStringTable(StringTable.TableData.SYS_CAUTION_ITEM_INVENTORY_FULL);
				} else {
					message_content = StringTable.GetStringTable(StringTable.TableData.SYS_CAUTION_ITEM_SACK_FULL);
				}
			} else {
				message_content = StringTable.GetStringTable(StringTable.TableData.SYS_BUTTON_LITTLE_MORE_GET_REWARD);
			}

			// Even after a failure, closing the notice reports ACCEPT_SUCCESS and destroys this
			// window.
			OKWindowWithMultiMessage.Create(
				new Action(() => {
					this.window_result.Invoke(GameConstants.WindowResult.ACCEPT_SUCCESS);
					UnityEngine.Object.Destroy(this.gameObject);
				}),
				StringTable.GetStringTable(StringTable.TableData.SYS_NOTICE_TITLE_TIME), message_content);

			// The window is only hidden while the notice is open. The notice callback destroys it.
			this.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// 収穫結果の報酬ボックスウインドウ
	/// </summary>
	public class HarvestItemSelectBagWindow : ChallengeDungeonRewardBagWindow 
	{
		public static readonly string kResourcePath = "Prefabs/window_harvest_reward";

		HarvestItemSelectWindow m_harvest_item_select_window;
		string m_mightiness_name;
		string m_close_message;
		IWindowFactory m_factory;
		IHarvestManager m_harvest_manager;

		/// <summary>
		/// The same selection window also fills the base class's cd_reward_box.
		/// </summary>
		public HarvestItemSelectWindow harvest_item_select_window{
			set{
				m_harvest_item_select_window = value;
				this.cd_reward_box = value;
			}
		}

		public string mightiness_name{
			set{
				m_mightiness_name = value;
			}
		}

		public string close_message{
			set{
				m_close_message = value;
			}
		}

		public IWindowFactory factory{
			set{
				m_factory = value;
				// Setting the factory replaces any earlier window_result, so every result then
				// opens the root window.
				window_result = (result)=>{m_factory.CreateWindow((int)WindowFactory.WindowType.root);};
			}
		}

		public IHarvestManager harvest_manager{
			set{
				m_harvest_manager = value;
			}
		}

		protected override void CloseButtonTask() {
			// When there is nothing left to receive, the window closes without asking.
			if (this.m_harvest_item_select_window.is_empty) {
				this.CloseWindow();
				return;
			}

			// Yes closes. No re-shows both windows, which are hidden below while the question is
			// open.
			YesNoWindowWithMultiMessage.Create(
				(bool result) => {
					if (result) {
						this.CloseWindow();
					} else {
						this.gameObject.SetActive(true);
						m_harvest_item_select_window.gameObject.SetActive(true);
					}
				},
				StringTable.GetStringTable(StringTable.TableData.SYS_NOTICE_TITLE_TIME),
				StringTable.GetStringTable(StringTable.TableData.SYS_ASK_A_QUESTION_DONT_GET_REWARD),
				StringTable.GetStringTable(StringTable.TableData.DLG_BTN_YES),
				StringTable.GetStringTable(StringTable.TableData.DLG_BTN_NO)
			);

			this.gameObject.SetActive(false);
			m_harvest_item_select_window.gameObject.SetActive(false);
		}

		public void CloseWindow() {
			// mightiness_name goes where the other notices pass their title. Both windows are
			// destroyed only after the notice is acknowledged.
			m_harvest_manager.AllDestroy(()=>{
				// メッセージを見ると、ウィンドウが閉まる
				OKWindowWithMultiMessage.Create(new Action(()=>{
						m_factory.CreateWindow((int)WindowFactory.WindowType.root);
						UnityEngine.Object.Destroy(this.gameObject);
						UnityEngine.Object.Destroy(m_harvest_item_select_window.gameObject);
					}),
					m_mightiness_name, m_close_message);
			});
		}
	}
}
