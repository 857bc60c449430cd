/*
 * A scroll-list bar for one shortening item. Assigning MetaData stores the item-number metadata
 * and fills the name label and icon sprite from the global item table.
 */
using UnityEngine;

namespace GuildRoom
{
    public class ShorteningItemBar : BarBase
    {
        public class BarMetaData
        {
            public int item_no;
        }

        [SerializeField]
        private UILabel m_name_label;
        [SerializeField]
        private UISprite m_icon_sprite;

        private ShorteningItemBar.BarMetaData m_meta_data;

        public ShorteningItemBar() { }

        public override object MetaData
        {
            get
            {
                return m_meta_data;
            }
            set
            {
                // Any other type throws InvalidCastException, and null throws on the item_no read
                // below.
                m_meta_data = (ShorteningItemBar.BarMetaData)value;
                var item = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_meta_data.item_no);

                // An unknown item number leaves the label and sprite unchanged.
                if (item != null)
                {
                    m_name_label.text = item.jpName;
                    m_icon_sprite.spriteName = item.iconPath;
                }
            }
        }
    }
}
