/*
 * A list bar for a seed offered for purchase. It holds only the seed id, and its label shows that
 * seed's name from the seed item table. If the id is not found, the label is left unchanged.
 */
using UnityEngine;

namespace GuildRoomField
{
    public class SeedBuyBar : HighlightBarBase
    {
        public class BarMetaData
        {
            public int seed_id;
        }

        [SerializeField]
        UILabel m_name_label;

        private BarMetaData m_meta_data;

        public override object MetaData
        {
            get
            {
                return m_meta_data;
            }
            set
            {
                // The cast throws if the value is not a SeedBuyBar.BarMetaData.
                m_meta_data = (BarMetaData)value;

                GuildRoomSeedItemElement element = GlobalResources.GLOBAL_RESOURCES.guildRoomSeedItemData.Find(m_meta_data.seed_id);

                if (element != null)
                {
                    m_name_label.text = element.name;
                }
            }
        }
    }
}
