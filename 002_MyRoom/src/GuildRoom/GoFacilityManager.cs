/*
 * Routes entry to the selected facility according to its type. It hands the same selection to a
 * type-specific manager and calls that manager's GoFacility.
 */
namespace GuildRoom
{
    using UnityEngine;

    public class GoFacilityManager : IGoFacilityManager
    {
        private ISelectFacilityManager m_select_facility;

        public GoFacilityManager(ISelectFacilityManager select_facility)
        {
            this.m_select_facility = select_facility;
        }

        public void GoFacility()
        {
            GuildRoomFacilityElement select_facility_element = this.m_select_facility.select_facility.facility_element;
            // Stays 0 when the selection has no facility element, which matches no case. Type 1
            // goes to the farm, 2 goes to the guardian room, and any other type does nothing.
            int type = 0;
            if (select_facility_element != null)
            {
                type = select_facility_element.type;
            }
            IGoFacilityManager manager = null;
            switch (type)
            {
                case 1:
                    manager = new GoFarmManager(this.m_select_facility);
                    break;

                case 2:
                    manager = new GoGuardianRoomManager(this.m_select_facility);
                    break;
            }
            if (manager != null)
            {
                manager.GoFacility();
            }
        }
    }
}
