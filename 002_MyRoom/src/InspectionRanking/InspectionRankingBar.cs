/*
 * A ranking row that takes an InspectionBarMetaData through its MetaData setter and writes the
 * rank, name, level and inspection count into four labels. Awake makes sure a UiComponentControl
 * exists on the same GameObject. Start, which Unity runs after Awake, then gives that component
 * the nearest UiPanelControl found among the parents, so Start's GetComponent call finds a
 * component.
 */
using UnityEngine;

namespace InspectionRanking
{
    public class InspectionRankingBar : BarBase
    {
        [SerializeField] private UILabel m_ranking_label = null;
        [SerializeField] private UILabel m_name_label = null;
        [SerializeField] private UILabel m_level_label = null;
        [SerializeField] private UILabel m_inspection_label = null;
		
        /// <summary>
        /// The last value given to the MetaData setter, returned unchanged by the getter; it stays
        /// null until the first assignment.
        /// </summary>
        private InspectionBarMetaData m_meta_data;

        /// <summary>
        /// A plain data holder whose constructors differ only in which fields they set; unset
        /// fields keep 0 or null, so the three-argument form shows level 0 and leaves id at 0.
        /// </summary>
        public class InspectionBarMetaData
        {
            public int ranking = 0;
            public int id = 0;
            public string name = null;
            public int level = 0;
            public int inspection = 0;

            public InspectionBarMetaData()
            {
            }
            public InspectionBarMetaData(int ranking, string name, int inspection)
            {
                this.ranking = ranking;
                this.name = name;
                this.inspection = inspection;
            }
            public InspectionBarMetaData(int ranking, int id, string name, int inspection)
            {
                this.ranking = ranking;
                this.id = id;
                this.name = name;
                this.inspection = inspection;
            }

            public InspectionBarMetaData(int ranking, int id, string name, int level, int inspection)
            {
                this.ranking = ranking;
                this.id = id;
                this.name = name;
                this.level = level;
                this.inspection = inspection;
            }
        }

        public override object MetaData
        {
            get { return m_meta_data; }
            set
            {
                // A value of another type throws InvalidCastException here, and a null value
                // passes the cast but fails with NullReferenceException on the next line.
                m_meta_data = (InspectionBarMetaData)value;
                // Only ranks 1 through 10000 show as a number; the default 0, negatives and 10001
                // all show the table's no-ranking text instead.
                if (0 < m_meta_data.ranking && m_meta_data.ranking <= 10000)
                    m_ranking_label.text = m_meta_data.ranking.ToString();
                else
                    m_ranking_label.text = StringTable.GetStringTable(StringTable.TableData.PN0009__NO_RANKING);
                m_name_label.text = m_meta_data.name;
                // The level fills the placeholder in a format string read from the string table,
                // so the label's wording comes from the table.
                m_level_label.text = string.Format(StringTable.GetStringTable(StringTable.TableData.DT0145_UI), m_meta_data.level);
                m_inspection_label.text = m_meta_data.inspection.ToString();
            }
        }

        void Awake()
        {
            if (gameObject.GetComponent<UiComponentControl>() == null)
                gameObject.AddComponent<UiComponentControl>();
        }

        void Start()
        {
            gameObject.GetComponent<UiComponentControl>().panelControll = NGUITools.FindInParents<UiPanelControl>(gameObject);
        }
    }
}
