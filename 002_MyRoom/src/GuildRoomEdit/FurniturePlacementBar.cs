/*
 * Shows one wall or ceiling placement slot as a highlight bar in a list. Assigning MetaData fills
 * the label with the slot number and the name of the furniture placed there, using a format string
 * chosen by category. FurniturePlacementBarCommand later reads the same metadata and label text
 * back from the bar.
 */
using UnityEngine;

namespace GuildRoomEdit
{
	public class FurniturePlacementBar : HighlightBarBase
    {
        public class BarMetaData
        {
            public CeilingWallPlaceInfo place_info;
            public FurnitureData.PlacementCategory category;
        }

        [SerializeField]
        private UILabel m_name_label;

        private BarMetaData m_meta_data;
        public override object MetaData
        {
            get { return this.m_meta_data; }
            set
            {
                // Any value that is not a BarMetaData makes this cast throw.
                this.m_meta_data = (BarMetaData)value;

                // ラベルに表示
                string formatStr = StringTable.GetStringTable(StringTable.TableData.CEILING_WALL_PLACEMENT_NO);
                // Used as the shown name when the slot's furniture has no element.
                string name = StringTable.GetStringTable(StringTable.TableData.CEILING_WALL_PLACEMENT_NO_UNSETTING);

                FurnitureData.PlacementCategory kind = this.m_meta_data.category;
                if (kind == FurnitureData.PlacementCategory.WALL)
                {
                    formatStr = StringTable.GetStringTable(StringTable.TableData.CEILING_WALL_PLACEMENT_NO);
                }
                else if (kind == FurnitureData.PlacementCategory.CEILING)
                {
                    // Ceiling slots use their own format string. Wall and any other category keep
                    // the default format.
                    formatStr = StringTable.GetStringTable(StringTable.TableData.GUILDROOM_EDIT_CEILING_005);
                }

                FurnitureElement element = this.m_meta_data.place_info.furniture.furniture_element;
                if (element != null)
                {
                    name = element.name;
                }

                // The placement number fills argument {0} and the furniture name fills argument
                // {1}.
                m_name_label.text = string.Format(formatStr, this.m_meta_data.place_info.placement_no, name);
            }
        }

        public string name_label_text { get { return this.m_name_label.text; } }

        /// <summary>
        /// Prefab path used to create these bars.
        /// </summary>
        public static readonly string kResourcePath = "Prefab/MainUI/Tab_HighlightBarLeft";
    }
}
