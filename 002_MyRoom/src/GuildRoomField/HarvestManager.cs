/*
 * Receives harvested items from a guild room farm plot through server requests and keeps the
 * selected plot's local situation in step with the replies. Each request reads the plot from
 * select_frame_manager and the facility id and kind from the status manager, so
 * select_frame_manager must be set first. UpdateAcceptItems refills the harvest list. Accept takes
 * one entry chosen by accept_request_item and accept_request_amount, and AcceptAll repeats Accept
 * over a snapshot of the list. AllDestroy clears the harvest on the server and reloads the plot
 * state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace GuildRoomField
{
	// ギルドルーム農場の収穫受け取りに関連する各処理を担う.
	public class HarvestManager : IHarvestManager
	{
		/// <summary>
		/// Hosts the coroutines started by AcceptAll and AllDestroy.
		/// </summary>
		private MonoBehaviour m_behaviour;
		private IStatusManager m_status_manager;

		public HarvestManager( MonoBehaviour behaviour, IStatusManager status_manager )
		{
			m_behaviour = behaviour;
			m_status_manager = status_manager;
		}

		public IStatusManager status_manager {
			get {
				return m_status_manager;
			}
		}
		public MonoBehaviour behaviour{
			get{
				return m_behaviour;
			}
		}

		public ISelectFrameManager select_frame_manager {
			get {
				return m_select_frame_manager;
			}
			set{
				m_select_frame_manager = value;
			}
		}
		/// <summary>
		/// The constructor does not set this; its situation holds the plot id, the harvest list and
		/// the values the replies update.
		/// </summary>
		private ISelectFrameManager m_select_frame_manager;

		public CatalogItemInfo[] accept_items
		{
			get {
				if (m_select_frame_manager.situation.harvest_items == null)
					return new CatalogItemInfo[]{};
					
				// Each entry's harvest_index is carried in build_lv, which Accept later matches
				// against harvest_index to find the entry to reduce.
				return m_select_frame_manager.situation.harvest_items.ConvertAll (item => {
						var info = new CatalogItemInfo ();
						info.item_no = item.item_id;
						info.item_amount = item.amount;
						info.build_lv = item.harvest_index;
						return info;
				}).ToArray ();
			}
		}

		public CatalogItemInfo accept_request_item
		{
			get {
				return m_accept_request_item;
			}
			set{
				m_accept_request_item = value;
			}
		}
		/// <summary>
		/// Names the entry for Accept; only its build_lv is sent and matched, and AcceptAllTask
		/// overwrites it for each entry.
		/// </summary>
		private CatalogItemInfo m_accept_request_item;

		public int accept_request_amount
		{
			get {
				return m_accept_request_amount;
			}
			set{
				m_accept_request_amount = value;
			}
		}
		private int m_accept_request_amount;

		/**
		 * @brief 収穫アイテム一覧情報の更新.
		 * @params dst 結果を受け取るコールバック先のデリゲート.
		 **/
		public Coroutine UpdateAcceptItems( Action<ServerApiResult> dst )
		{
			// The count goes up before the request and down in its callback, so the counter tracks
			// requests still waiting for a reply.
			ConnectCounter.GetInstance().PlusCount();
			return CommonApi.GuildRoomFarmPlantHarvest(
				response => {
					ConnectCounter.GetInstance().MinusCount();

					// ローカルの情報を更新.
					if (response.result == ServerApiResult.GAMEAPIRESULT_OK) {
						m_select_frame_manager.situation.harvest_items.Clear ();
						// The local list is cleared and refilled from a successful response, so
						// entries the server no longer reports are dropped; a failure keeps it.
						for( var i = 0; i < response.harvest_info.Length; ++i )
						{
							var info = response.harvest_info[i];
							var data = new GuildRoomField.HarvestInfo ();
							data.item_id = info.item_id;
							data.amount = info.item_count;
							data.harvest_index = info.harvest_index;
							m_select_frame_manager.situation.harvest_items.Add (data);
						}

						// 残り報酬数を計算するための現在値も更新.
						m_select_frame_manager.situation.bonus_value = response.new_bonus_value;
					}

					// The caller gets the result whether or not the local list changed.
					dst.Invoke(response.result);
				}
				,m_status_manager.facility_id
				,m_status_manager.kind
				,m_select_frame_manager.situation.id
				);
		}

		/**
		 * @brief 収穫アイテム受け取り処理の実行.
		 * @params dst 結果を受け取るコールバック先のデリゲート.
		 **/
		public Coroutine Accept( Action<ServerApiResult> dst, bool to_garage )
		{
			ConnectCounter.GetInstance().PlusCount();
			return CommonApi.GuildRoomFarmPlantHarvestGain(
				result => {
					ConnectCounter.GetInstance().MinusCount();

					if (result == ServerApiResult.GAMEAPIRESULT_OK) {
						// 受け取ったアイテム数分、ローカルの伐採情報を更新.
						var index = m_select_frame_manager.situation.harvest_items.FindIndex (item => {
							// Entries are matched by harvest index, not item id, so two entries
							// holding the same item stay apart.
							return item.harvest_index == m_accept_request_item.build_lv;
						});
						if (index >= 0) {
							// クエストの進捗を更新.
							SceneManager.questProgressManager.SetTargetItemInfo (
								m_select_frame_manager.situation.harvest_items [index].item_id, m_accept_request_amount);

							// Example: an entry of 5 with a request of 3 keeps 2, while a request
							// of 5 leaves 0 and the entry is removed.
							m_select_frame_manager.situation.harvest_items [index].amount -= m_accept_request_amount;
							if (m_select_frame_manager.situation.harvest_items [index].amount <= 0) {
								m_select_frame_manager.situation.harvest_items.RemoveAt (index);
							}
						}
					}

					dst.Invoke(result);
				}
				,m_status_manager.facility_id
				,m_status_manager.kind
				,m_select_frame_manager.situation.id
				,m_accept_request_item.build_lv
				,true
				,!to_garage //ガレージに移動フラグとして反転して送信しなければならない.
				,m_accept_request_amount
			);
		}

		/**
		 * @brief 収穫アイテム受け取り処理を実行して値を返す.
		 * @params DataManagerGuildRoom にアイテムを保存する際に必要なので, ローカル変数内に保存.
		 **/
		public Coroutine AcceptAll( Action<CatalogItemInfo[],CatalogItemInfo[]> dst )
		{
			return behaviour.StartCoroutine( AcceptAllTask( dst ) );
		}

		public System.Collections.IEnumerator AcceptAllTask( Action<CatalogItemInfo[],CatalogItemInfo[]> dst )
		{
			// init.
			var accept_amount = new List<CatalogItemInfo> ();
			// accept_items collects the entries that succeeded and accept_amount the ones that
			// failed, and dst receives them in that order.
			var accept_items = new List<CatalogItemInfo> ();

			// The loop walks a copy because each successful Accept can remove entries from the
			// live list.
			var infos = m_select_frame_manager.situation.harvest_items.ToArray ();

			// 収穫アイテムの数だけ受け取り処理を走らせる.
			for (var i = 0; i < infos.Length; ++i) {
				// 受け取り対象の設定
				var info = infos[i];
				// local member に保存もしておく
				m_accept_request_item = new CatalogItemInfo();
				m_accept_request_item.item_no = info.item_id;
				m_accept_request_item.item_amount = info.amount;
				m_accept_request_item.build_lv = info.harvest_index;
				// Each entry's whole amount is requested, so a success removes it from the live
				// list.
				m_accept_request_amount = info.amount;

				// This starts as FAIL, so the entry counts as failed unless the callback reports
				// OK.
				var accept_result = ServerApiResult.GAMEAPIRESULT_FAIL;
				// to_garage is false here, so the flag Accept sends after inverting it is true.
				var coroutine = Accept (result => accept_result = result,false);

				yield return coroutine;

				// A failed entry goes to the failed list, and the loop goes on with the rest.
				if (accept_result != ServerApiResult.GAMEAPIRESULT_OK) { accept_amount.Add(m_accept_request_item); continue; }

				// 結果と情報をセットしておく.
				accept_items.Add (m_accept_request_item);
			}

			// 結果を返す.
			dst (accept_items.ToArray (), accept_amount.ToArray ());
		}

		/**
		 * @brief 伐採情報の更新
		 * @params dst 結果を受け取るコールバック先のデリゲート.
		*/
		public Coroutine AllDestroy( Action dst )
		{
			return behaviour.StartCoroutine( AllDestroyTask( dst ) );
		}
		
		public System.Collections.IEnumerator AllDestroyTask( Action dst )
		{
			// コネクションを生成する.
			GuildRoomFarmSingleGetResponsePacket packet = null;
			ConnectCounter.GetInstance().PlusCount();
			// The clear request runs first, and the state is re-read only after it finishes; its
			// result does not stop the second request.
			var coroutine = CommonApi.GuildRoomFarmHarvestClear(
				result => {
					ConnectCounter.GetInstance().MinusCount();
					if (result != ServerApiResult.GAMEAPIRESULT_OK) {
						return;
					}
				}
				,m_status_manager.facility_id
				,m_status_manager.kind
				,m_select_frame_manager.situation.id
				);

			yield return coroutine;

			// 問い合わせを行う.
			packet = null;
			ConnectCounter.GetInstance().PlusCount();
			coroutine = CommonApi.GuildRoomFarmSingleGet(
				response => {
					packet = response;
				}
				,m_status_manager.facility_id
				,m_status_manager.kind
				,m_select_frame_manager.situation.id
			);

			yield return coroutine;
			
			// On a reply that is not OK the local state stays as it was, but dst is still called.
			if (packet.result == ServerApiResult.GAMEAPIRESULT_OK) {
				// 種アイテムについて（現在値を確定させるのに必要なので、使用有無にかかわらず情報は取得しておく）
				m_select_frame_manager.situation.seed_id = packet.info.seed_item_id;

				// ローカルの情報をクリア
				m_select_frame_manager.situation.harvest_items.Clear();

				// ローカルに情報を反映.
				m_select_frame_manager.situation.is_determine_item = packet.info.harvest_flg;
				// time_left is taken as seconds: 90 gives a finish time one minute thirty seconds
				// from now.
				m_select_frame_manager.situation.finish_time = DateTime.Now + new System.TimeSpan(0,0,packet.info.time_left);
				m_select_frame_manager.situation.bonus_value = packet.info.bonus_value;

				// For kinds 3 and 4 the seed id from the reply is replaced by the one from the
				// seed item data.
				if (status_manager.kind == 3) { 
					m_select_frame_manager.situation.seed_id = GlobalResources.GLOBAL_RESOURCES.guildRoomSeedItemData.GetTreeSeedID ();
				}
				if (status_manager.kind == 4) { 
					m_select_frame_manager.situation.seed_id = GlobalResources.GLOBAL_RESOURCES.guildRoomSeedItemData.GetMineSeedID ();
				}

				var controller = GuildRoomFarmController.instance;
				// The controller is updated only when an instance exists; the local situation is
				// updated either way.
				if (controller != null) {
					// 畑を反映.
					controller.SetSituation(m_select_frame_manager.situation, m_status_manager.kind);
					controller.SetSectionExpAndLevel(m_status_manager.kind, packet.exp, packet.level);
				}
			}

			ConnectCounter.GetInstance().MinusCount();

			// 要求主に返す.
			dst();
		}
	}
}
