/*
 * Fetches guild information and passes the callback a GuildRoom.GuildInfo carrying only the
 * guild's delivery point, as gp.
 */
namespace GuildRoom
{
    using System;
    using UnityEngine;

    public class GuildDataManager : IGuildDataManager
    {
        public Coroutine GetGuildInfo(Action<GuildInfo> dst)
        {
            ConnectCounter.GetInstance().PlusCount();
            // global:: selects the reply's GuildInfo type, which is distinct from the
            // GuildRoom.GuildInfo built below.
            return CommonApi.GetGuildInfoStart(delegate (global::GuildInfo guild_info, GuildMemberInfo[] member_infos) {
                ConnectCounter.GetInstance().MinusCount();
                GuildInfo info = new GuildInfo();
                info.gp = guild_info.deliveryPoint;
                GuildInfo obj = info;
                dst(obj);
            }, 0, false);
        }
    }
}
