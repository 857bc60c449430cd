/*
 * Data holder for one player's WvW rank and the statistics gathered while playing ranked.
 */
using System;

namespace WvWRank
{
    public class MyRankInfo
    {
        public int rank_id;
        public int defeat_player_count;
        public int destroy_obelisk_count;
        public int destroy_core_count;
        public TimeSpan stay_time;
    }
}
