/*
 * Exposes a team name and member bars, refreshed by a coroutine that takes a callback.
 */
using System;

namespace PvPRanking
{
    public interface ITeamInfoAcquisition
    {
        TeamMemberBar.BarMetaData[] member_list { get; }
        string name { get; }
        UnityEngine.Coroutine UpdateStart(System.Action dst);
    }
}
