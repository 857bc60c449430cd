/*
 * Holds a log row that sizes itself to its message, and a director that builds the recent log
 * window through a builder in a fixed order.
 */
using UnityEngine;

namespace WvWMenu
{
    public class RacentLogBar : DynamicSizeBar
    {
        [SerializeField]
        private UILabel m_message_label;

        public class BarMetaData
        {
            public string message;
            public BarMetaData(string message)
            {
                this.message = message;
            }

            public BarMetaData()
            {
            }
        }

        private BarMetaData m_meta_data;

        private float m_height;

        /// <summary>
        /// Setting this casts the value to BarMetaData, shows its message and recomputes the row
        /// height; the getter returns the same object.
        /// </summary>
        public override object MetaData
        {
            get
            {
                return m_meta_data;
            }
            set
            {
                m_meta_data = (BarMetaData)value;
                m_message_label.text = m_meta_data.message;
                // Height is the label's text height in local units plus a 4-unit margin: a
                // relative size of 2 lines at scale 20 gives 2 × 20 + 4 = 44.
                m_height = m_message_label.relativeSize.y * m_message_label.transform.localScale.y + 4;
            }
        }
        /// <summary>
        /// Returns the height from the last MetaData set, 0 before any.
        /// </summary>
        public override float height { get { return m_height; } }
    }

    public class RacentLogWindowDirector
    {
        /// <summary>
        /// The window is created first, then filled with logs and given a close command, and
        /// returned last.
        /// </summary>
        public RacentLogWindow Create(IRacentLogWindowBuilder builder)
        { 
            builder.CreateWindow();
            builder.SetLogs();
            builder.SetCloseButtonCommand();
            return builder.GetWindow();
        }
    }
}
