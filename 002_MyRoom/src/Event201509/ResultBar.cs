/*
 * Shows one row of the result list. Assigning MetaData stores a BarMetaData and writes its rank,
 * name, and level and kill counts into the row's labels. The level and kill counts are formatted
 * through string-table templates.
 */
using UnityEngine;
using UGUI;

namespace Event201509
{
    public class ResultBar : BarBase
    {
        [SerializeField]
        private UILabel m_rank_label;

        [SerializeField]
        private UILabel m_name_label;

        [SerializeField]
        private UILabel m_level_label;

        private BarMetaData m_meta_data;

        [SerializeField]
        private UILabel m_kill_label;

        public override object MetaData
        {
            get
            {
                return this.m_meta_data;
            }
            set
            {
                // The value must be a non-null BarMetaData: any other type fails the cast, and
                // null fails when rank is read.
                this.m_meta_data = (BarMetaData)value;
                this.m_rank_label.text = this.m_meta_data.rank.ToString();
                this.m_name_label.text = this.m_meta_data.name;
                // The level is inserted into the localized template, the same format
                // ResultWindow.SetLevel uses.
                this.m_level_label.text = string.Format(StringTable.GetStringTable(StringTable.TableData.BATLLE_ROAYALE_TEXT_0013), this.m_meta_data.level);
                this.m_kill_label.text = string.Format(StringTable.GetStringTable(StringTable.TableData.BATLLE_ROAYALE_TEXT_0014), this.m_meta_data.kill);
            }
        }


        /// <summary>
        /// Plain data for one row, filled by the result builder from each ranking entry.
        /// </summary>
        public class BarMetaData
        {
            public int rank;

            public string name;

            public int level;

            public int kill;
        };
    }
}
