/*
 * Shows a monster race name in a selectable bar, looked up from the global race table by its byte
 * id.
 */
using UnityEngine;

namespace MobBook
{
    public class RaceBar : BarBase
    {
        [SerializeField]
            private UILabel m_name_label;
        public class BarMetaData
        {
            public byte id;

            public BarMetaData()
            {
            }

            public BarMetaData(byte id)
            {
                this.id = id;
            }
        }

        private BarMetaData m_meta_data;

        public override object MetaData
        {
            get
            {
                return m_meta_data;
            }

            // If the id is not in the race table, the label keeps its previous text.
            set
            {
                m_meta_data = (BarMetaData)value;

                var race = GlobalResources.GLOBAL_RESOURCES.monsterRaceData.find(m_meta_data.id);
                if (null != race)
                {
                    m_name_label.text = race.name;
                }
            }
        }
    }
}
