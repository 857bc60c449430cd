/*
 * Tracks which configured shortening items the player holds and how many, so a caller can see how
 * much of one item is missing. ShorteningItemManager reads item ids from constant data, then
 * UpdateTask asks the server for garage contents and then bag contents, and adds up counts per id.
 * SelectShorteningItemManager holds one chosen item's bag and garage stock against the amount to
 * use. Call Update (or run UpdateTask) before reading items or item, or they stay empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GuildRoomField
{
    public class SelectShorteningItemManager : ISelectShorteningItemManager
    {
        #region --Field--
        private int m_item_id = 0;
        private long m_uid_bag = 0;
        private long m_uid_garage = 0;
        private int m_amount_bag = 0;
        private int m_amount_garage = 0;
        private int m_use_amount = 0;
        #endregion
        #region --Function-
        public int item_id
        {
            get { return m_item_id; }
            set { m_item_id = value; }
        }

        public long uid_bag
        {
            get { return m_uid_bag; }
            set { m_uid_bag = value; }
        }

        public long uid_garage
        {
            get { return m_uid_garage; }
            set { m_uid_garage = value; }
        }

        public int amount_bag
        {
            get { return m_amount_bag; }
            set { m_amount_bag = value; }
        }

        public int amount_garage
        {
            get { return m_amount_garage; }
            set { m_amount_garage = value; }
        }

        /// <summary>
        /// The amount still missing after bag and garage stock are counted, never negative. For
        /// example, use 5 with bag 1 and garage 2 gives 2, while use 2 with bag 3 gives -1, which
        /// is clamped to 0.
        /// </summary>
        public int shortage_amount
        {
            get
            {
                int shortage_amount = (m_use_amount - (m_amount_bag + m_amount_garage));
                shortage_amount = (shortage_amount < 0) ? 0 : shortage_amount;

                return shortage_amount;
            }
        }

        public int use_amount
        {
            get { return m_use_amount; }
            set { m_use_amount = value; }
        }
        #endregion
    }

    public class ShorteningItemManager : IShorteningItemManager
    {
        #region --Field--
        private MonoBehaviour m_behaviour;

        /// <summary>
        /// Ids in constant-data order; this order also sets the order of m_items after each update.
        /// </summary>
        private int[] m_item_ids = new int[0];
        private List<ShorteningBar.BarMetaData> m_items = new List<ShorteningBar.BarMetaData>();
        #endregion
        #region --Function--

        /// <summary>
        /// Only the first value of each element is read. An empty or unparsable entry leaves id 0
        /// in that slot, so the array length always matches the element count.
        /// </summary>
        public ShorteningItemManager(string const_id, MonoBehaviour behaviour)
        {
            m_behaviour = behaviour;
            ConstElement[] list = GlobalResources.GLOBAL_RESOURCES.constData.FindList(const_id).ToArray();
            m_item_ids = new int[list.Length];

            for (int i = m_item_ids.Length - 1; i >= 0; --i)
            {
                if (string.IsNullOrEmpty(list[i].value[0])) { continue; }

                int.TryParse(list[i].value[0], out m_item_ids[i]);
            }
        }

        public int[] item_ids { get { return m_item_ids; } }

        public ShorteningBar.BarMetaData[] items { get { return m_items.ToArray(); } }

        /// <summary>
        /// Falls back to an all-zero, unlocked entry when no update has filled the list, so callers
        /// never index an empty list.
        /// </summary>
        public ShorteningBar.BarMetaData item
        {
            get
            {
                if (m_items.Count < 1)
                {
                    return new ShorteningBar.BarMetaData() { amount_garage = 0, amount_bag = 0, item_id = 0, uid_garage = 0, uid_bag = 0, locked = false };
                }

                return m_items[0];
            }
        }

        /// <summary>
        /// The coroutine runs on the given MonoBehaviour, so it stops if that object is disabled or
        /// destroyed.
        /// </summary>
        public Coroutine Update(Action dst)
        {
            return m_behaviour.StartCoroutine(UpdateTask(dst));
        }

        public System.Collections.IEnumerator UpdateTask(Action dst)
        {
            // 通信開始
            ConnectCounter.GetInstance().PlusCount();

            // Clearing before seeding stops repeated updates from adding counts on top of the
            // previous ones.
            m_items.Clear();

            // Seeds one entry per configured id, so ids with no stock still appear with zero
            // amounts.
            m_items.AddRange(Array.ConvertAll(m_item_ids, (item) => { var item_meta = new ShorteningBar.BarMetaData(); item_meta.item_id = item; return item_meta; }));

            yield return CommonApi.ListupGarageStart((items, amount) =>
            {
                for (int i = 0; i < items.Length; ++i)
                {
                    var item = items[i];
                    // Items whose id is not configured are ignored.
                    int index = Array.FindIndex(m_item_ids, (id) => { return id == item.itemNo; });

                    if (index < 0) { continue; }

                    index = m_items.FindIndex((meta_data) => { return meta_data.item_id == item.itemNo; });

                    if (0 <= index)
                    {
                        m_items[index].uid_garage = item.itemUniqueNo;
                        // Counts add up across stacks of the same id, while uid and locked keep
                        // the last stack seen.
                        m_items[index].amount_garage += item.itemCount;
                        m_items[index].locked = item.locked;
                    }
                    else
                    {
                        m_items.Add(new ShorteningBar.BarMetaData() { item_id = item.itemNo, uid_garage = item.itemUniqueNo, amount_garage = item.itemCount });
                    }
                }
            });

            // Runs only after the garage request finishes. For an item in both places, the bag's
            // locked value overwrites the garage's.
            yield return CommonApi.GetInventoryItemListStart((packet) =>
            {
                var in_bag = packet.inBag;

                for (int i = 0; i < in_bag.Length; ++i)
                {
                    var item = in_bag[i];
                    int index = Array.FindIndex(m_item_ids, (id) => { return id == item.itemNo; });

                    if (index < 0) { continue; }

                    index = m_items.FindIndex((meta_data) => { return meta_data.item_id == item.itemNo; });

                    if (0 <= index)
                    {
                        m_items[index].uid_bag = item.itemUniqueNo;
                        m_items[index].amount_bag += item.itemCount;
                        m_items[index].locked = item.locked;
                    }
                    else
                    {
                        m_items.Add(new ShorteningBar.BarMetaData() { item_id = item.itemNo, uid_bag = item.itemUniqueNo, amount_bag = item.itemCount });
                    }
                }
            });

            // 通信終了
            ConnectCounter.GetInstance().MinusCount();

            // Called only after both requests finish and the connection count has been lowered.
            dst();
        }
        #endregion
    }
}
