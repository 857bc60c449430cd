/*
 * A list bar that shows one item's name and its combined count. Setting MetaData looks up the item
 * and refreshes both labels.
 */
using UnityEngine;

namespace GuildRoomField
{
    public class ShorteningBar : HighlightBarBase
    {
        [SerializeField]
        private UILabel m_name_label;
        [SerializeField]
        private UILabel m_amount_label;

        private BarMetaData m_meta_data;

        public ShorteningBar()
        {
        }

        public override System.Object MetaData
        {
            get
            {
                return this.m_meta_data;
            }
            set
            {
                // A value of any other type throws at this cast.
                this.m_meta_data = (BarMetaData)value;
                // An unknown item id leaves the name blank, but the amount is still shown.
                var item = GlobalResources.GLOBAL_RESOURCES.itemData.find(this.m_meta_data.item_id);
                if (null != item)
                    this.m_name_label.text = item.jpName;
                else
                    this.m_name_label.text = string.Empty;
                this.m_amount_label.text = string.Format(StringTable.GetStringTable(StringTable.TableData.kDecreasingBarListItemAmount), this.m_meta_data.amount);
            }
        }

        /// <summary>
        /// An item's stock split between bag and garage, each with its own uid, plus a locked flag
        /// that ShorteningBarCommand reads.
        /// </summary>
        public class BarMetaData
        {
            public int item_id;
            public long uid_bag;
            public long uid_garage;
            public int amount_bag;
            public int amount_garage;
            public bool locked;

            public BarMetaData()
            {
            }

            /// <summary>
            /// The sum of both stores: 2 in the bag and 5 in the garage gives 7.
            /// </summary>
            public int amount
            {
                get
                {
                    return amount_bag + amount_garage;
                }
            }
        }
    }
}
