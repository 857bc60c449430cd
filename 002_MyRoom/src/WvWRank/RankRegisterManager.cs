/*
 * Sends the value held in rank to the server through WvWRegisterRank and passes the server result
 * to the callback. ConnectCounter stays raised until the result arrives.
 */
using System;
using UnityEngine;

namespace WvWRank
{
    public class RankRegisterManager : IRankRegisterManager
    {
        private int m_rank;

        public int rank
        {
            get { return this.m_rank; }
            set { this.m_rank = value; }
        }

        public Coroutine RegisterRankStart(Action<ServerApiResult> dst)
        {
            // ランクを登録する
            ConnectCounter.GetInstance().PlusCount();
            return CommonApi.WvWRegisterRank(result =>
            {
                ConnectCounter.GetInstance().MinusCount();

                dst(result);
            }, m_rank);
        }
    }
}
