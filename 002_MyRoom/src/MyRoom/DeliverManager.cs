/*
 * Delivers one material of a my-room recipe by choosing inventory stacks until item_amount is
 * reached. It scans the bag first, and scans the garage only when still short. deliver_count and
 * delivery_items are shared across both callbacks, so the garage pass covers just the remainder.
 * The delivery request is sent only when enough was gathered; otherwise dst receives the initial
 * too-low-amount result. ConnectCounter is raised at the start and lowered before dst is called on
 * every path.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using MyRoom;


namespace MyRoom
{

    /// <summary>
    /// マイルーム家具製作クラス
    /// </summary>
    public class DeliverManager : IDeliverManager
    {
        int m_recipe_id;    // レシピID
        int m_item_id;      // 作る家具のItemID
        int m_item_amount;  // 家具の必要数

        public DeliverManager()
        {
        }

        // Mroomのレシピ
        public int recipe_id
        {
            get { return m_recipe_id; }
            set { m_recipe_id = value; }
        }

        // 家具にするアイテムのID 
        public int item_id
        {
            get { return m_item_id; }
            set { m_item_id = value; }
        }

        // 家具にするアイテムの必要数
        public int item_amount
        {
            get { return m_item_amount; }
            set { m_item_amount = value; }
        }

        public Coroutine DeliverStart(Action<ServerApiResult> dst)
        {
            return CommonUtil.StartCoroutine(DeliverTask(dst));
        }

        public IEnumerator DeliverTask(Action<ServerApiResult> dst)
        {
            List<MyRoomDeliveryItemInfo> delivery_items = new List<MyRoomDeliveryItemInfo>();
            int deliver_count = 0;
            // Stays at this value when the collected count falls short, because no delivery
            // request is then made.
            ServerApiResult server_api_result = ServerApiResult.GAMEAPIRESULT_TOO_LOW_AMOUNT;

            ConnectCounter.GetInstance().PlusCount();

            object async =
                CommonApi.GetInventoryItemListStart((InventoryListResponsePacket response) =>
                {
                   var inBag = response.inBag;

                    for (int i = 0; i < inBag.Length; i++)
                    {
                        var item = inBag[i];
                        if (item.itemNo == this.m_item_id)
                        {
                            // A zero-count stack of the wanted item is skipped; the scan goes on
                            // to later stacks.
                            if (item.itemCount < 1)
                                continue;

                            int use_num = 0;

                            // Takes a whole stack while it does not complete the amount, else only
                            // the remainder; with item_amount 5 and stacks of 3 and 4, the first
                            // gives 3 and the second gives 5 - 3 = 2.
                            if (this.m_item_amount > item.itemCount + deliver_count)
                            {
                                use_num = item.itemCount;
                            }
                            else
                            {
                                use_num = this.m_item_amount - deliver_count;
                            }
                            delivery_items.Add(new MyRoomDeliveryItemInfo(item.itemUniqueNo,use_num));
                            deliver_count += use_num;

                            // Stops scanning once the amount is met so no further stacks are added
                            // to the request.
                            if (this.m_item_amount <= deliver_count)
                                break;
                        }
                    }
                });

            // Waits for the bag callback to finish so deliver_count is final before deciding
            // whether the garage is needed.
            yield return async;

            // The garage pass repeats the bag logic with the running deliver_count, so with
            // item_amount 5 and 3 taken from the bag, a garage stack of 4 contributes only 2.
            if (this.m_item_amount > deliver_count)
            {
                // 手持ちで足りないときは倉庫のアイテムも使う
                object async_ARNTF =
                CommonApi.ListupGarageStart((InventoryListResponsePacket.Bag[] obj, int num) =>
                {

                    var inBag_ARNTF = obj;

                    for (int i = 0; i < inBag_ARNTF.Length; i++)
                    {
                        var item_ARNTF = inBag_ARNTF[i];
                        if (item_ARNTF.itemNo == this.m_item_id)
                        {
                            if (item_ARNTF.itemCount < 1)
                                continue;

                            int use_num_ARNTF = 0;

                            if (this.m_item_amount > item_ARNTF.itemCount + deliver_count)
                            {
                                use_num_ARNTF = item_ARNTF.itemCount;
                            }
                            else
                            {
                                use_num_ARNTF = this.m_item_amount - deliver_count;
                            }
                            delivery_items.Add(new MyRoomDeliveryItemInfo(item_ARNTF.itemUniqueNo, use_num_ARNTF));
                            deliver_count += use_num_ARNTF;

                            if (this.m_item_amount <= deliver_count)
                                break;
                        }
                    }
                });

                yield return async_ARNTF;
            }

            // Rechecked after the garage pass, because bag and garage together may still hold less
            // than item_amount.
            if (this.m_item_amount <= deliver_count)
            {
                object async_dst =
                CommonApi.MyRoomDeliveryItem((ServerApiResult result) =>
                {
                    // The server's result replaces the default and is what dst receives.
                    server_api_result = result;
                }, this.m_recipe_id, delivery_items.ToArray());

                yield return async_dst;
            }

            // Lowered before dst so the counter is balanced whether or not the delivery was sent.
            ConnectCounter.GetInstance().MinusCount();

            if (server_api_result != ServerApiResult.GAMEAPIRESULT_OK)
            {
                string itemInfo = String.Empty;
                foreach (var delivery_item in delivery_items)
                {
                    itemInfo += string.Format("[{0},{1}],", delivery_item.UniqueItemId, delivery_item.Count);
                }
            }

            dst(server_api_result);
        }
    }
}
