using System;
using GuildRoom;

namespace MyRoomEdit {
/// <summary>
/// ハウジングステータスマネージャクラス.
/// </summary>
public class HousingStatusManager : IHousingStatusManager {
    private GuildRoomHouseLevelUpElement m_status = new GuildRoomHouseLevelUpElement();
    
    public HousingStatusManager() {
    }
    
    public GuildRoomHouseLevelUpElement status {
        get {
            return this.m_status;
        }
    }
    
    /// <summary>
    /// Fields are written into the same element object, so callers holding status see the new
    /// values.
    /// </summary>
    public UnityEngine.Coroutine UpdateHousingStatus(Action dst) {
    // The dst callback is invoked once the fields have been written; a failed request keeps the
    // previous values.
    return CommonApi.GetMyRoomBaseInfo((result, my_room_base_info) => {
            if (result == ServerApiResult.GAMEAPIRESULT_OK) {
                this.m_status.exp = my_room_base_info.HousingExp;
                this.m_status.level = my_room_base_info.HousingLevel;
                this.m_status.floor_obj_max = my_room_base_info.MaxObjCount;
            }
            dst();
        }, PlayerController.inst.fieldPlayer.playerNo);
    }
}
}
