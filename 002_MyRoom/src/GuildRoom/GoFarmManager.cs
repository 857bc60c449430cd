/*
 * Enters a farm facility of the guild room by sending a facility entry request for the selected
 * frame index. On success it records the field being left and enters the map for the returned room
 * uid. It then creates a farm controller loaded with the facility id and the reply data.
 */
namespace GuildRoom
{
    using UnityEngine;

    public class GoFarmManager : IGoFacilityManager
    {
        private ISelectFacilityManager m_select_facility;

        public GoFarmManager(ISelectFacilityManager select_facility)
        {
            this.m_select_facility = select_facility;
        }

        public void GoFacility()
        {
            ConnectCounter.GetInstance().PlusCount();
            // Enters the farm only when the server returns OK, as the guardian room entry does; on
            // failure nothing besides the counter changes.
            CommonApi.GuildRoomFacilityEntry(delegate (ServerApiResult result, long room_uid, GuildRoomFacilityInfo[] facility_infos, GuildRoomSectionInfo section_info) {
                ConnectCounter.GetInstance().MinusCount();
                if (result != ServerApiResult.GAMEAPIRESULT_OK)
                {
                    return;
                }
                // Saved before PvpEnterMap, so the current channel field number is kept as the
                // last entered field.
                NetManager.inst.LastEnteredFieldNo = NetManager.inst.channelFieldNo;
                CommonApi.PvpEnterMap(room_uid);
                GuildRoomFarmController controller = GuildRoomFarmController.Create();
                controller.SetInfo(this.m_select_facility.select_facility.id, room_uid, facility_infos, section_info);
            }, this.m_select_facility.frame_index);
        }
    }
}
