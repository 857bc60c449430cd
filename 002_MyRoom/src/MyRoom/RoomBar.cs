/*
 * Shows one room in the room selection list. When meta data is assigned, the bar looks up the room
 * type by id to fill its name label, and it shows the in-use label only when the room is in use.
 */
using UnityEngine;

namespace MyRoom
{
    /// <summary>
    /// 部屋選択メニューにて、一覧表示する部屋情報のバー
    /// </summary>
    public class RoomBar : BarBase
    {
        // 部屋名
        [SerializeField] private UILabel m_name_label;
        // 使用中
        [SerializeField] private UILabel m_e_label;

        // バーに表示する部屋のMetaData
        public class BarMetaData
        {
            public int id;
            public bool is_using;

            public BarMetaData()
            {
            }

            public BarMetaData(int id, bool is_using)
            {
                this.id = id;
                this.is_using = is_using;
            }
        }

        private BarMetaData m_meta_data;

        public override object MetaData
        {
            get { return m_meta_data; }
            set
            {
                // The value must be a BarMetaData, because any other type throws on this cast. A
                // null value passes the cast but then fails on the id lookup below.
                m_meta_data = (BarMetaData)value;

                // 部屋種別データから部屋名を取得
                MyRoomTypeElement room_type = GlobalResources.GLOBAL_RESOURCES.myRoomTypeData.Find(m_meta_data.id);
                // When no room type matches the id, the name label keeps whatever text it had
                // before.
                if (room_type != null)
                {
                    m_name_label.text = room_type.type_name;
                }

                // 使用状況の設定
                m_e_label.enabled = m_meta_data.is_using;
            }
        }
    }
}
