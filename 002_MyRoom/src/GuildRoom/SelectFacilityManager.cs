/*
 * Holds the selected facility and a frame index as plain read-write state, with no checks on
 * either value.
 */
namespace GuildRoom
{
    public class SelectFacilityManager : ISelectFacilityManager
    {
        private Facility m_select_facility;
        /// <summary>
        /// Defaults to 0 until set.
        /// </summary>
        private int m_frame_index;

        public Facility select_facility { get { return this.m_select_facility; } set { this.m_select_facility = value; } }
        public int frame_index
        {
            get
            {
                return this.m_frame_index;
            }

            set
            {
                this.m_frame_index = value;
            }
        }
    }
}
