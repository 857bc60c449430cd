/*
 * A list bar that stores a field id and, when its metadata is set, looks that id up in the global
 * field data and shows the field's field_jname on its label.
 */
using UnityEngine;

namespace MobBook
{
    public class FieldBar : BarBase
    {
        /// <summary>
        /// Payload carried by each bar; the parameterless constructor leaves id at 0.
        /// </summary>
        public class BarMetaData
        {
            public BarMetaData()
            {

            }
            public BarMetaData(
                int id)
            {
                this.id = id;
            }
            public int id;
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
                m_meta_data = (BarMetaData)value;

                FieldElement field_data = GlobalResources.GLOBAL_RESOURCES.fieldData.find(m_meta_data.id);
                // An id with no matching field leaves the label unchanged, so the bar keeps
                // whatever text it showed before.
                if(field_data != null)
                {
                    // フィールド名
                    m_name_label.text = field_data.field_jname;
                }
            }
        }

        [SerializeField]
        private UILabel m_name_label;
        private BarMetaData m_meta_data;
    }
}
