/*
 * Displays one team member row: setting MetaData stores a BarMetaData and passes its name, level
 * and job id on to the character bar.
 */
using UnityEngine;

namespace PvPRanking
{
    public class TeamMemberBar : BarBase
    {
        [SerializeField]
        private CharacterBar m_character_bar;

        private BarMetaData m_meta_data;
        public override object MetaData
        {
            get
            {
                return m_meta_data;
            }
            set
            {
                // The value must be a BarMetaData or the cast throws; character_no is stored but
                // not shown.
                m_meta_data = (BarMetaData)value;
                m_character_bar.SetInfo(m_meta_data.name, m_meta_data.level, m_meta_data.job_id);
            }
        }

        /// <summary>
        /// Plain data holder; the parameterless constructor leaves every field at its default.
        /// </summary>
        public class BarMetaData
        {
            public int character_no;
            public string name;
            public int level;
            public int job_id;

            public BarMetaData() { }
            public BarMetaData(int character_no, string name, int level, int job_id)
            {
                this.character_no = character_no;
                this.name = name;
                this.level = level;
                this.job_id = job_id;
            }
        }
    }
}
