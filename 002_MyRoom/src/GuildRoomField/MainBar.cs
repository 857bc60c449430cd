/*
 * A list bar that shows a frame's seed name and the time left until its finish_time. The MetaData
 * setter fills the name label. Update then counts down once per frame until the time runs out,
 * shows string 4769 and disables itself.
 */
using System;
using UnityEngine;


namespace GuildRoomField
{
    public class MainBar : HighlightBarBase
    {
        public class BarMetaData
        {
            public FrameSituation situation;
        }

        [SerializeField]
        private UILabel m_name_label;

        [SerializeField]
        private UILabel m_time_label;

        private MainBar.BarMetaData m_meta_data;

        public override object MetaData
        {
            set
            {
                // Any value that is not a BarMetaData makes this cast throw.
                m_meta_data = ((MainBar.BarMetaData)value);

                // An empty frame shows string 4775 with no time, and Update also skips empty
                // frames.
                if (m_meta_data.situation.is_empty)
                {
                    m_name_label.text = StringTable.GetStringTable((StringTable.TableData)4775);
                    m_time_label.text = string.Empty;
                    return;
                }

                GuildRoomSeedItemElement element = GlobalResources.GLOBAL_RESOURCES.guildRoomSeedItemData.Find(m_meta_data.situation.seed_id);

                if (element == null)
                {
                    // An unknown seed leaves the name label unchanged.
                    return;
                }

                m_name_label.text = element.name;
            }

            get
            {
                return m_meta_data;
            }
        }

        void Update()
        {
            if (m_meta_data == null)
            {
                return;
            }

            if (m_meta_data.situation.is_empty)
            {
                return;
            }

            // The span is measured against local time; for example, a finish 90 seconds away gives
            // a positive span, which is passed to GetRestTimeText.
            TimeSpan rest_time = m_meta_data.situation.finish_time - DateTime.Now;

            if (rest_time.TotalSeconds <= 0)
            {
                m_time_label.text = StringTable.GetStringTable((StringTable.TableData)4769);
                // Disabling stops Update, so the finished text stays; the MetaData setter does not
                // re-enable the bar.
                enabled = false;
                return;
            }

            m_time_label.text = CommonApi.GetRestTimeText(rest_time, false);
        }
    }
}
