/*
 * Exposes a ranking list and a my_ranking entry as bar data, a display name, and an update that
 * runs as a coroutine and takes a completion callback.
 */
using System;

namespace PvPRanking
{
    public interface IRankingListAcquisition
    {
        RankingBar.BarMetaData[] ranking_list { get; }
        RankingBar.BarMetaData my_ranking { get; }
        UnityEngine.Coroutine UpdateRankingListStart(System.Action dst);
        string GetDisplayName();
    }
}
