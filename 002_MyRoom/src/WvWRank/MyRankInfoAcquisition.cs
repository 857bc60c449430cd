/*
 * Fetches the player's WvW rank info from the server, stores it as a new MyRankInfo and then calls
 * the given callback. ConnectCounter is raised before the request and lowered when the response
 * arrives, so it counts requests still waiting for an answer.
 */
using System;
using UnityEngine;

namespace WvWRank
{
    public class MyRankInfoAcquisition : IMyRankInfoAcquisition
    {
        private MyRankInfo m_my_rank_info = new MyRankInfo();

        public MyRankInfo my_rank_info
        {
            get { return this.m_my_rank_info; }
        }

        public Coroutine UpdateStart(Action dst)
        {
            ConnectCounter.GetInstance().PlusCount();
            return CommonApi.WvWGetRankInfo(response =>
            {
                ConnectCounter.GetInstance().MinusCount();

                this.m_my_rank_info = new MyRankInfo();
                this.m_my_rank_info.rank_id = response.RankId;
                this.m_my_rank_info.defeat_player_count = response.DefeatPlayerCount;
                // PlayRankTime is a count of seconds split into hours, minutes and seconds; for
                // example, 3725 gives 5 s, 2 min and 1 h.
                int second = response.PlayRankTime % 60;
                int minutes = response.PlayRankTime / 60 % 60;
                int hour = response.PlayRankTime / 60 / 60;
                this.m_my_rank_info.destroy_obelisk_count = response.DestroyObeliskCount;
                this.m_my_rank_info.destroy_core_count = response.DestroyCoreCount;
                this.m_my_rank_info.stay_time = new TimeSpan(hour, minutes, second);

                dst();
            });
        }
    }
}
