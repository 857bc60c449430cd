/*
 * Keeps one MaterialInfo snapshot of the player's bag items, warehouse items and guild-room stone
 * and wood amounts, refreshed by a coroutine started on the MonoBehaviour passed to the
 * constructor. The constructor looks up the stone and wood item ids in constant data, and the
 * refresh task uses them to pick those two materials out of the guild-room response. The task
 * yields on three server requests in turn, and each callback overwrites one part of the shared
 * MaterialInfo. The connection counter is raised before the first request and lowered after the
 * third, and then the caller's callback runs.
 */
using System.Collections;
using UnityEngine;

namespace GuildRoom
{
    public class MaterialItemManager : IMaterialIteamManager
    {
        /// <summary>
        /// The same instance is returned by material_info and changed in place by every refresh, so
        /// a held reference sees new values.
        /// </summary>
        private MaterialInfo m_mateiral_info = new MaterialInfo();
        /// <summary>
        /// Stays 0 when "stone_item_id" is absent from constant data.
        /// </summary>
        private int m_stone_item_id;
        private int m_wood_item_id;
        private MonoBehaviour m_behaviour;

        public MaterialItemManager(MonoBehaviour behaviour)
        {
            this.m_behaviour = behaviour;
            // Only the first element of value is parsed, and int.Parse throws if that text is not
            // an integer.
            var stone_element = GlobalResources.GLOBAL_RESOURCES.constData.Find("stone_item_id");
            if (stone_element != null)
            {
                this.m_stone_item_id = int.Parse(stone_element.value[0]);
            }
            var wood_element = GlobalResources.GLOBAL_RESOURCES.constData.Find("wood_item_id");
            if (wood_element != null)
            {
                this.m_wood_item_id = int.Parse(wood_element.value[0]);
            }
        }

        public MaterialInfo material_info { get { return this.m_mateiral_info; } }

        /// <summary>
        /// Returns the Coroutine so a caller can yield on it, and dst runs only at the end of the
        /// task.
        /// </summary>
        public Coroutine UpdateMaterialInfo(System.Action dst)
        {
            return this.m_behaviour.StartCoroutine(this.UpdateMaterialInfoTask(dst));
        }
        public IEnumerator UpdateMaterialInfoTask(System.Action dst)
        {
            // The matching MinusCount is reached only if the task runs to its end.
            ConnectCounter.GetInstance().PlusCount();
            yield return CommonApi.GetInventoryItemListStart((InventoryListResponsePacket obj) =>
            {
                // The array is rebuilt on each response, so bag_items[i] always mirrors inBag[i]
                // and items gone from the bag drop out.
                m_mateiral_info.bag_items = new Key[obj.inBag.Length];
                for (int i = obj.inBag.Length - 1; i >= 0; i--)
                {
                    var item = obj.inBag[i];
                    m_mateiral_info.bag_items[i] = new Key
                    {
                        item_id = item.itemNo,
                        amount = item.itemCount,
                    };
                }
            });

            yield return CommonApi.ListupGarageStart((InventoryListResponsePacket.Bag[] obj, int num) =>
            {
                m_mateiral_info.warehouse_items = new Key[obj.Length];
                for (int i = obj.Length - 1; i >= 0; i--)
                {
                    var item = obj[i];
                    m_mateiral_info.warehouse_items[i] = new Key
                    {
                        item_id = item.itemNo,
                        amount = item.itemCount,
                    };
                }
            });

            yield return CommonApi.GuildRoomMaterialInfoGet((GuildRoomMaterialInfo[] infos) =>
            {
                // FindIndex gives -1 when no entry matches, and then stone_amount keeps its
                // earlier value. It is not reset to zero.
                var itr_a = System.Array.FindIndex(infos, (info) => info.item_id == this.m_stone_item_id);
                if (itr_a >= 0)
                {
                    this.m_mateiral_info.stone_amount = infos[itr_a].item_count;
                }
                var itr_b = System.Array.FindIndex(infos, (info) => info.item_id == this.m_wood_item_id);
                if (itr_b >= 0)
                {
                    this.m_mateiral_info.wood_amount = infos[itr_b].item_count;
                }
            });
            ConnectCounter.GetInstance().MinusCount();

            dst();
        }
    }
}
