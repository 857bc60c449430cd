/*
 * Fetches the player's rank info and turns the elements returned by GetElementsExceptDetault into
 * one bar descriptor per rank, flagging the bar whose RankId matches the player's. The ranks
 * property returns an empty array until the first response arrives.
 */
using System;
using UnityEngine;

namespace WvWRank
{
    public class RankListAcquisition : IRankListAcquisition
    {
        private RankBar.BarMetaData[] m_ranks = new RankBar.BarMetaData[0];

        public RankBar.BarMetaData[] ranks
        {
            get { return this.m_ranks; }
        }

        public Coroutine UpdateStart(Action dst)
        {
            ConnectCounter.GetInstance().PlusCount();

            return CommonApi.WvWGetRankInfo(response =>
            {
                ConnectCounter.GetInstance().MinusCount();
                
                // The flagged bar is the one for the rank that GetNextRank returns for the
                // response's RankId, not necessarily the bar for RankId itself.
                var my_rank_id = GlobalResources.GLOBAL_RESOURCES.wvwRankData.GetNextRank(response.RankId);

                // ユーザの順位に応じた、ランキングバーのメタデータを作る
                var elements = GlobalResources.GLOBAL_RESOURCES.wvwRankData.GetElementsExceptDetault();
                var elements_size = elements.Length;
                // The array is replaced rather than resized on every response, so references to
                // the old array keep the previous bars.
                this.m_ranks = new RankBar.BarMetaData[elements_size];
                for (int index = 0; index < elements_size; ++index)
                {
                    WvWRankElement rank_element = elements[index];
                    this.m_ranks[index] = 
                        new RankBar.BarMetaData(rank_element.RankId, rank_element.RankId == my_rank_id);
                }
                dst();
            });
        }
    }
}
