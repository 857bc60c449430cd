/*
 * Enters the guardian room through the same facility entry request as the farm, using the selected
 * frame index. On an OK result it stores the current channel field number as the last entered
 * field and enters the map for the returned room uid. No controller is created.
 */
namespace GuildRoom
{
    using UnityEngine;

    public class GoGuardianRoomManager : IGoFacilityManager
    {
        private ISelectFacilityManager m_select_facility;

        public GoGuardianRoomManager(ISelectFacilityManager select_facility)
        {
            this.m_select_facility = select_facility;
        }

        public void GoFacility()
        {
            ConnectCounter.GetInstance().PlusCount();
            CommonApi.GuildRoomFacilityEntry(delegate (ServerApiResult result, long room_uid, GuildRoomFacilityInfo[] facility_infos, GuildRoomSectionInfo section_info) {
                ConnectCounter.GetInstance().MinusCount();
                if (result == ServerApiResult.GAMEAPIRESULT_OK)
                {
                    NetManager.inst.LastEnteredFieldNo = NetManager.inst.channelFieldNo;
                    CommonApi.PvpEnterMap(room_uid);
                }
            }, this.m_select_facility.frame_index);
        }
    }
}
