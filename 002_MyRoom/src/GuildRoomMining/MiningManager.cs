/*
 * Harvests the guild room's stone and wood materials on top of a wrapped HarvestManager,
 * forwarding the generic harvest members to it unchanged. AcceptGuildRoomMaterial reads the
 * current stored material counts from the server and refreshes the facility status. It then
 * harvests stone and then wood up to each material's maximum, each pass recursing until nothing
 * more can be taken. Successful harvests and removed leftovers go into two lists that persist
 * across runs until UpdateAcceptItems clears them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GuildRoomField;

namespace GuildRoomMining
{
    public class MiningManager : IHarvestManager, IMiningManager
    {
        # region IHarvestManager

        /// <summary>
        /// Item id for stone, read once from the constant table. It stays 0 if the "stone_id" entry
        /// is missing.
        /// </summary>
        private int m_stone_id;

        private int m_wood_id;

        HarvestManager m_harvest_manager;

        /// <summary>
        /// 施設状態管理
        /// </summary>
        GuildRoom.IHousingStatusManager m_housing_status_manager;

        /// <summary>
        /// The constructor reads both material ids from the constants. int.Parse throws if the
        /// first value of an entry is not an integer.
        /// </summary>
        public MiningManager(MonoBehaviour behaviour, IStatusManager status_manager, GuildRoom.IHousingStatusManager housing_status_manager)
        {
            m_harvest_manager = new HarvestManager(behaviour, status_manager);

            {
                ConstElement element = GlobalResources.GLOBAL_RESOURCES.constData.Find("stone_id");
                if (element != null)
                {
                    m_stone_id = int.Parse(element.value[0]);
                }
            } 
            {
                ConstElement element = GlobalResources.GLOBAL_RESOURCES.constData.Find("wood_id");
                if (element != null)
                {
                    m_wood_id = int.Parse(element.value[0]);
                }
            } 
            m_housing_status_manager = housing_status_manager;
        }

        /// <summary>
        /// This property and the three after it pass straight through to the wrapped
        /// HarvestManager, so the material tasks below see the same request state that callers set.
        /// </summary>
        public ISelectFrameManager select_frame_manager { get { return m_harvest_manager.select_frame_manager; } set { m_harvest_manager.select_frame_manager = value; } }

        public CatalogItemInfo[] accept_items { get { return m_harvest_manager.accept_items; } }

        public CatalogItemInfo accept_request_item { get { return m_harvest_manager.accept_request_item; } set { m_harvest_manager.accept_request_item = value; } }

        public int accept_request_amount { get { return m_harvest_manager.accept_request_amount; } set { m_harvest_manager.accept_request_amount = value; } }

        /// <summary>
        /// Emptying both result lists here means they only hold the outcome of harvests made since
        /// the last refresh of the accept items.
        /// </summary>
        public Coroutine UpdateAcceptItems(System.Action<ServerApiResult> dst)
        {
            m_success_guild_room_materials.Clear();
            m_failure_guild_room_materials.Clear();

            return m_harvest_manager.UpdateAcceptItems(dst);
        }

        public Coroutine Accept(System.Action<ServerApiResult> dst, bool to_garage)
        {
            return m_harvest_manager.Accept(dst, to_garage);
        }

        public Coroutine AcceptAll(System.Action<CatalogItemInfo[], CatalogItemInfo[]> dst)
        {
            return m_harvest_manager.AcceptAll(dst);
        }

        public Coroutine AllDestroy(System.Action dst)
        {
            return m_harvest_manager.AllDestroy(dst);
        }

        /// <summary>
        /// ギルドルーム素材収穫
        /// </summary>
        public Coroutine AcceptGuildRoomMaterial(System.Action dst)
        {
            // Runs on the wrapped manager's MonoBehaviour, so the coroutine stops if that
            // behaviour is disabled or destroyed.
            return m_harvest_manager.behaviour.StartCoroutine(AcceptGuildRoomMaterialTask(dst));
        }

        /// <summary>
        /// ギルドルーム素材収穫
        /// </summary>
        public IEnumerator AcceptGuildRoomMaterialTask(System.Action dst)
        {
            {
                // Marks a server connection in progress; the matching MinusCount comes only after
                // both materials are done.
                ConnectCounter.GetInstance().PlusCount();

                // 木の最大取得数設定
                int wood_amount = 0;
                // 石の最大取得数設定
                int stone_amount = 0;

                // 詰まれている素材数を取得する
                yield return CommonApi.GuildRoomMaterialInfoGet(
                    (infos) =>
                    {
                        // 石取得
                        {
                            // The server info is matched by item_id, while the accept items below
                            // are matched by item_no. Both use the same configured ids. A material
                            // missing from the info keeps a current amount of 0.
                            int find_index = System.Array.FindIndex(infos, (info) =>
                            {
                                return (info.item_id == m_stone_id);
                            });

                            if (find_index >= 0)
                            {
                                stone_amount = infos[find_index].item_count;
                            }
                        }

                        // 木取得 
                        {
                            int find_index = System.Array.FindIndex(infos, (info) =>
                            {
                                return (info.item_id == m_wood_id);
                            });

                            if (find_index >= 0)
                            {
                                wood_amount = infos[find_index].item_count;
                            }
                        }
                    }
                    );

                // 施設状態を更新する
                yield return m_housing_status_manager.UpdateHousingStatus(
                    () =>
                    {
                    }
                    );

                // 収穫を行う
                yield return m_harvest_manager.behaviour.StartCoroutine( AcceptGuildRoomMaterialTask(m_stone_id, stone_amount, m_housing_status_manager.status.stone_max) );
                // Wood is harvested only after the whole stone pass, including its recursion, has
                // finished, because each nested coroutine is awaited.
                yield return m_harvest_manager.behaviour.StartCoroutine( AcceptGuildRoomMaterialTask(m_wood_id, wood_amount, m_housing_status_manager.status.wood_max) );

                // 処理終了
                ConnectCounter.GetInstance().MinusCount();
                // The callback gets no result; callers read success_guild_room_materials and
                // failure_guild_room_materials instead.
                dst();
            }
        }

        /// <summary>
        /// ギルドルーム素材を全て収穫する
        /// </summary>
        public IEnumerator AcceptGuildRoomMaterialTask(int item_no, int now_amount, int max_amount)
        {
            # region ローカル変数宣言

            // 収穫可能数
            int add_amount = max_amount - now_amount;

            // Example: max 100 and now 100 give 0, so nothing is requested. Once the cap is
            // reached, a recursive call ends here.
            if (add_amount <= 0)
            {
                yield break;
            }

            // 対象素材の探索 
            //　目的の素材の指定
            CatalogItemInfo[] accept_items = m_harvest_manager.accept_items;
            // 酒場配置中の素材情報を取得する
            int accept_index = System.Array.FindIndex( accept_items , accept_item => accept_item.item_no == item_no );

            # endregion

            // 該当する素材がなかったら抜ける
            if (accept_index < 0)
            {
                // If no placed item carries this item_no there is nothing to harvest or remove, so
                // both the accept step and the removal step are skipped.
                yield break;
            }

            // 収穫リクエストに渡す
            m_harvest_manager.accept_request_item = accept_items[accept_index];

            {
                // 収穫する数を先に格納しておく
                if (add_amount > m_harvest_manager.accept_request_item.item_amount)
                {
                    // The request is capped at what the placed item holds. Example: max 100, now
                    // 70 and item_amount 50 give add_amount 30, which is kept. With item_amount 20
                    // the request would be 20.
                    add_amount = m_harvest_manager.accept_request_item.item_amount;
                }
                // This must be set before Accept, which takes the item and amount from the
                // manager's request fields. The success record also reads it back from there.
                m_harvest_manager.accept_request_amount = add_amount;
            } 

            // クロージャの受け渡し用
            ServerApiResult result = ServerApiResult.None;

            // 収穫する
            yield return m_harvest_manager.Accept(
                (accept_result) =>
                {
                    result = accept_result;
                },
                true);

            // 取得して条件分岐を行う
            if (result == ServerApiResult.GAMEAPIRESULT_OK)
            {
                // build_lv of the accepted item is stored as harvest_index.
                m_success_guild_room_materials.Add(new HarvestInfo
                {
                    item_id = item_no,
                    amount = m_harvest_manager.accept_request_amount,
                    harvest_index = m_harvest_manager.accept_request_item.build_lv,
                } );

                // 次の素材を収穫する
                now_amount += add_amount;
                // The next call recomputes the room left from the raised now_amount. Example: 70 +
                // 30 = 100 ends the recursion at the add_amount check.
                yield return m_harvest_manager.behaviour.StartCoroutine(AcceptGuildRoomMaterialTask(item_no, now_amount, max_amount));
            }

            // 対象素材の探索 
            {
                //　目的の素材の指定
                accept_items = m_harvest_manager.accept_items;
                // 酒場配置中の素材情報を取得する
                accept_index  = System.Array.FindIndex( accept_items , accept_item => accept_item.item_no == item_no);
            }

            // 残っている素材がなければ終了
            if (accept_index < 0)
            {
                yield break;
            }

            // 収穫情報
            int harvest_index = accept_items[accept_index].build_lv;
            // Reached whether or not Accept succeeded, and also after the nested call returns. The
            // list is read again here so the lookup sees items as they stand after the accept.
            int amount = accept_items[accept_index].item_amount;

            // 作物の削除を行う
            yield return CommonApi.GuildRoomFarmPlantHarvestGain(
                (destroy_result) => 
                {
                    result = destroy_result;
                }
            ,m_harvest_manager.status_manager.facility_id
            , m_harvest_manager.status_manager.kind
            , m_harvest_manager.select_frame_manager.situation.id , harvest_index, false, false, amount);

            // On a failed removal nothing is recorded and the pass ends.
            if (result != ServerApiResult.GAMEAPIRESULT_OK)
            {
                yield break;
            }

            // 収穫情報
            HarvestInfo harvest_info = new HarvestInfo
            {
                item_id = item_no,
                amount = amount,
                harvest_index = harvest_index,
            };

            // 削除した素材を押し込んでおく
            m_failure_guild_room_materials.Add(harvest_info);

            // リストから外す
            accept_index = m_harvest_manager.select_frame_manager.situation.harvest_items.FindIndex((item_) =>
            {
                // The local situation list is matched by item_id. Only the first match is removed,
                // so it stays in step with the server-side removal.
                return item_.item_id == harvest_info.item_id;
            });

            // Callers of this removal loop back into the same task, so the recursion ends once no
            // placed item with this item_no remains.
            if (accept_index >= 0)
            {
                m_harvest_manager.select_frame_manager.situation.harvest_items.RemoveAt(accept_index);
            }

            // 次の素材を収穫する
            yield return m_harvest_manager.behaviour.StartCoroutine(AcceptGuildRoomMaterialTask(item_no, now_amount, max_amount));
        }

        # endregion

        # region IMiningManager

        /// <summary>
        /// Both properties return array copies, so callers cannot change the internal lists.
        /// </summary>
        public HarvestInfo[] success_guild_room_materials { get { return m_success_guild_room_materials.ToArray(); } }

        public HarvestInfo[] failure_guild_room_materials { get { return m_failure_guild_room_materials.ToArray(); } }

        /// <summary>
        /// Filled by AcceptGuildRoomMaterialTask and emptied only by UpdateAcceptItems.
        /// </summary>
        readonly List<HarvestInfo> m_success_guild_room_materials = new List<HarvestInfo>();

        readonly List<HarvestInfo> m_failure_guild_room_materials = new List<HarvestInfo>();

        # endregion
    }
}
