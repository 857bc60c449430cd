/*
 * A list bar that holds one element type and, whenever its metadata is assigned, writes that
 * element's display name into a localized format string on its label.
 */
using UnityEngine;

namespace MobBook
{
    public class ElementBar : BarBase
    {
        /// <summary>
        /// Payload carried by each bar; the parameterless constructor leaves element_type at its
        /// enum default.
        /// </summary>
        public class BarMetaData
        {
            public BarMetaData()
            {

            }
            public BarMetaData(ElementType element_type)
            {
                this.element_type = element_type;
            }
            public ElementType element_type;
        }

        /// <summary>
        /// メタデータを構築する
        /// </summary>
        public override object MetaData { 
            get
            {
                return m_meta_data;
            }
            set
            {
                // The direct cast means only ElementBar.BarMetaData may be assigned; null passes
                // the cast but the label line then dereferences it.
                m_meta_data = (BarMetaData)value;
                m_name_label.text = string.Format(
                    StringTable.GetStringTable(StringTable.TableData.UI_INK_ELEMENT),
                    CommonUtil.GetElementTypeName(m_meta_data.element_type, false));
            }
        }

        [SerializeField]
        private UILabel m_name_label;
        private BarMetaData m_meta_data;
    }
}
