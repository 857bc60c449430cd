/*
 * A list row that labels one accessory placement with its placement number and furniture name,
 * filled in when MetaData is set.
 */
using UnityEngine;

namespace FurnitureControl
{
    public class LocationBar : HighlightBarBase
    {
        public class BarMetaData
        {
            public GuildRoom.Accessory accessory;
            public Transform transform;
        }

        [SerializeField] UILabel m_name_label;
        BarMetaData m_meta_data;

        public override object MetaData
        {
            get { return m_meta_data; }
            set
            {
                // Non-BarMetaData values throw on the cast; the value must also have an accessory
                // set.
                m_meta_data = (BarMetaData)value;
                var furniture_element = m_meta_data.accessory.furniture.furniture_element;
                // Fills the format string with placement_no and the furniture name, or the
                // no-change text when the accessory has no furniture element.
                m_name_label.text = string.Format(StringTable.GetStringTable(StringTable.TableData.TABLE_4870_CUSTOMDATA_INDOOR_FURNITURE_POSITION_BAR_NAME), m_meta_data.accessory.placement_no, (furniture_element != null) ? furniture_element.name : StringTable.GetStringTable(StringTable.TableData.TABLE_4747_CUSTOMDATA_INDOOR_FURNITURE_NO_CHANGE));
            }
        }
    }
}
