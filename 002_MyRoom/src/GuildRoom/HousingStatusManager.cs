/*
 * Keeps the level-up data for the guild room house's current level, refreshed from the server by
 * UpdateHousingStatus. status is null until the first reply arrives.
 */
namespace GuildRoom
{
    using System;
    using UnityEngine;

    public class HousingStatusManager : IHousingStatusManager
    {
        private GuildRoomHouseLevelUpElement m_status;

        public HousingStatusManager()
        {
        }

        public GuildRoomHouseLevelUpElement status
        {
            get { return this.m_status; }
        }

        public Coroutine UpdateHousingStatus(Action dst)
        {
            ConnectCounter.GetInstance().PlusCount();
            return CommonApi.GuildRoomHouseLevelGet(delegate (GuildRoomHouseLevelGetResponsePacket response) {
                ConnectCounter.GetInstance().MinusCount();
                this.m_status = GlobalResources.GLOBAL_RESOURCES.guildRoomHouseLevelUpData.FindInLevel(response.level);
                // When no level-up entry matches, a blank element holding only the reply's level
                // is stored, so status is never null after an update.
                if (this.m_status == null)
                {
                    this.m_status = new GuildRoomHouseLevelUpElement();
                    this.m_status.level = response.level;
                }
                dst();
            });
        }
    }
}
