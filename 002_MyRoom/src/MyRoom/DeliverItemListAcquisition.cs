/*
 * Builds the per-material delivery list for one my-room recipe as a coroutine. It first fills one
 * BarMetaData per recipe material with the required amount. It then subtracts what the server
 * reports as already delivered for that recipe, and compares each entry with the player's held
 * stack count, setting it to that count when fewer are held. The two server requests run one after
 * another, each awaited, with ConnectCounter raised for the whole run and dst called last.
 */
using System;
using System.Collections;
using UnityEngine;
using MyRoom;
using static MyRoom.DeliverBar;

namespace MyRoom
{

    /// <summary>
    /// マイルーム納品リストのデータを持つクラス
    /// </summary>
    public class DeliverItemListAcquisition : IDeliverItemListAcquisition
    {
        int m_recipe_id;        // マイルームのレシピID
        /// <summary>
        /// Starts as an empty array so deliver_items is never null before the first update
        /// finishes; UpdateTask replaces it with a new array sized to the recipe.
        /// </summary>
        BarMetaData[] m_deliver_items = new BarMetaData[0];     //　納品データ（要求したレシピ内のアイテムと手持ちのアイテム）のリスト

        public DeliverItemListAcquisition()
        {

        }

        public int recipe_id
        {
            get { return m_recipe_id; }
            set { m_recipe_id = value; }
        }

        public BarMetaData[] deliver_items
        {
            get { return m_deliver_items; }
        }

        public Coroutine UpdateStart(Action dst)
        {
            return CommonUtil.StartCoroutine(UpdateTask(dst));
        }

        public IEnumerator UpdateTask(Action dst)
        {
            ConnectCounter.GetInstance().PlusCount();

            // recipe_id must name an existing recipe before the update starts, since the lookup
            // result is used directly.
            MyRoomRecipeElement recipe = GlobalResources.GLOBAL_RESOURCES.myRoomRecipeData.Find(m_recipe_id);
            MyRoomRecipeElement.MaterialInfo[] materials = recipe.material_items;
            int material_count = recipe.material_item_count;


            m_deliver_items = new BarMetaData[material_count];

            // レシピに必要なアイテムとその必要数で納品データを作る
            for (int i = 0; i < material_count; i++)
            {
                MyRoomRecipeElement.MaterialInfo material = materials[i];
                m_deliver_items[i] = new BarMetaData(material.item_id, material.item_amount, 0);
            }

            // 指定したRecipeIDの納品済みの数を取得し、納品できる数から差し引く
            object async = CommonApi.GetMyRoomDeliveryInfo((MyRoomGetDeliveryInfoResponsePacket response) =>
            {
                MyRoomDeliveryInfo[] DeliveryInfoList = response.DeliveryInfoArray;

                int get_recipe = Array.FindIndex(DeliveryInfoList, info => info.RecipeId == m_recipe_id);

                if (get_recipe >= 0)
                {
                    MyRoomDeliveryInfo info = DeliveryInfoList[get_recipe];

                    for (int i = 0; i < material_count; i++)
                    {
                        // Relies on AmountArray listing delivered amounts in the same order as the
                        // recipe materials; for example, a need of 5 with 2 already delivered
                        // leaves 3.
                        m_deliver_items[i].max_deliver_count -= info.AmountArray[i];
                    }
                }
            });

            // Awaited before the stock step so that step compares held counts against the already
            // reduced amounts.
            yield return async;

            // 取得したアイテムリストからレシピで必要とされるアイテムを抽出する
            async = CommonApi.GetItemStacksStart((CompactDictionary<int, int> item_stacks) =>
            {
                BarMetaData[] deliver_item_list = m_deliver_items;
                for (int i = 0; i < deliver_item_list.Length; i++)
                {
                    BarMetaData item = deliver_item_list[i];

                    int num = 0;
                    item_stacks.TryGetValue(item.item_id, out num);

                    // Continuing the example, holding 1 of that item sets the entry to 1, while
                    // holding 10 leaves it at 3.
                    if (num < item.max_deliver_count)
                    {
                        item.max_deliver_count = num;
                    }
                }
            });

            yield return async;

            ConnectCounter.GetInstance().MinusCount();


            dst();
        }

    }

}
