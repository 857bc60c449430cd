/*
 * Fills a bar's name and count labels from a BarMetaData passed to the MetaData setter. Item id
 * zero shows a fixed string-table name, and other ids take the name found in the global item data.
 * The use count is formatted through a string-table pattern.
 */
using UnityEngine;

public class EquipEvolutionAuxiliaryItemBar : BarBase
{
    [SerializeField]
    private UILabel m_name_label;
    [SerializeField]
    private UILabel m_count_label;

    private BarMetaData m_meta_data;
    public class BarMetaData
    {
        public int item_id;
        public int use_count;

        public BarMetaData() {
        }

        public BarMetaData( int item_id , int use_count ) {
            this.item_id = item_id;
            this.use_count = use_count;
        }
    }

    public override object MetaData {
        set {
            m_meta_data = (BarMetaData)value;

            if (m_meta_data.item_id == 0) {
                m_name_label.text = StringTable.GetStringTable(StringTable.TableData.eqp_Material);
            } else {
                var tmpItm = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_meta_data.item_id);
                // When no item is found, the name label keeps whatever text it already had.
                if(tmpItm != null){
                    m_name_label.text = tmpItm.jpName;
                }
            }
            m_count_label.text = string.Format( StringTable.GetStringTable( StringTable.TableData.eqp_Number ), m_meta_data.use_count );
        }
        get {
            return base.MetaData;
        }
    }
}
