/*
 * A list bar for one owned seed. Setting MetaData stores the seed info and writes the seed's name
 * and amount into the label, using the seed item table and a format string. If the seed id is not
 * in the table, the label keeps its previous text.
 */
using UnityEngine;

namespace GuildRoomField
{
    public class SeedBar : HighlightBarBase
    {
        public class BarMetaData
        {
            public PossessionSeedInfo seed_info;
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
                // The cast throws if the value is not a SeedBar.BarMetaData, and a null value
                // fails at the seed_id lookup below.
                m_meta_data = (BarMetaData)value;

                GuildRoomSeedItemElement element = GlobalResources.GLOBAL_RESOURCES.guildRoomSeedItemData.Find(m_meta_data.seed_info.seed_id);
                
                if( element != null )
                {
                    m_name_label.text = string.Format( StringTable.GetStringTable(StringTable.TableData.GuildRoomField_DetailBox_03), 
                                                       element.name, 
                                                       m_meta_data.seed_info.amount );
                }
            }
        }
    }
}
