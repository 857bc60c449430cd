/*
 * List bar for one material on the delivery order screen, pairing a count input with name and
 * count labels. Setting MetaData binds the counter to this bar with a range of 0 to the metadata's
 * maximum and fills the labels. Each counter change then writes back into that same metadata
 * object, so whoever holds it sees the chosen count.
 */
namespace MyRoom
{
    /// <summary>
    /// 発注画面の素材リストバーコンポーネント
    /// </summary>
    public class DeliverBar : BarBase
    {
        [UnityEngine.SerializeField]
        UILabel     m_item_name_label;      // 素材名ラベル
        [UnityEngine.SerializeField]
        UILabel     m_deliver_count_label;  // 発注素材個数ラベル
        [UnityEngine.SerializeField]
        CountInput  m_counter;              // カウンター

        /// <summary>
        /// バー画面で使用するMetaデータ構造体
        /// </summary>
        public class BarMetaData
        {
            public int item_id;             // 素材ID
            public int max_deliver_count;   // 発注可能最大数
            public int deliver_count;       // 発注数

            /// <summary>
            /// コンストラクタ
            /// </summary>
            public BarMetaData(){}

            /// <summary>
            /// コンストラクタ
            /// </summary>
            public BarMetaData( int item_id, int max_deliver_count, int deliver_count)
            {
                this.item_id = item_id;
                this.max_deliver_count = max_deliver_count;
                this.deliver_count = deliver_count;
            }
        }

        BarMetaData        m_meta_data;

        public override object MetaData
        {
            get { return m_meta_data; }

            set
            {
                // Any other type makes this cast throw.
                m_meta_data = (BarMetaData)value;
                m_counter.CountChangeFunc = this.DeliverCounterValueChanged;
                m_counter.MinCnt = 0;
                // With max_deliver_count 5, the counter allows 0 through 5.
                m_counter.MaxCnt = m_meta_data.max_deliver_count;
                m_counter.NowCnt = m_meta_data.deliver_count; 

                var item_element    = GlobalResources.GLOBAL_RESOURCES.itemData.find( m_meta_data.item_id );
                // If the item is not found, the name label keeps whatever text it had before.
                if ( item_element != null )
                {
                    m_item_name_label.text = item_element.jpName; // 素材名
                }

                m_deliver_count_label.text = m_meta_data.deliver_count.ToString();   // 発注素材個数
            }
        }

        /// <summary>
        /// 発注数値が変わった時の動き
        /// </summary>
        private void DeliverCounterValueChanged( int now_value )
        {
            // Updates the shared metadata object rather than a copy, then refreshes the label.
            m_meta_data.deliver_count = now_value;

            m_deliver_count_label.text = now_value.ToString();

        }
    }
}
