/*
 * A static class that groups sport-event types. It holds an entry state enum, per-sport amount and
 * capacity, a team summary with its leader, team member rows carrying a main-member flag, and
 * player entry records that carry an EntryStateKind.
 */
using System.Net.Sockets;
using UnityEngine;
public static class SportDefine
{
    public enum EntryStateKind
    {
        /// <summary>
        /// Unknown is 0, so a default PlayerWillInfo reads its EntryState as Unknown.
        /// </summary>
        Unknown,
        EntryAllow,
        EntryDeny,
        EntryCanNot,
        EntryConfirm
    }
    public struct SportDeadlineInfo
    {
        public int SportNo;
        public int Amount;
        public int Capacity;
    }
    public struct SportTeamInfo
    {
        public int TeamNo;
        public string TeamName;
        public int GuildNo;
        public int EntrySportNo;
        public int LeaderPlayerNo;
        public string LeaderPlayerName;
        public int LeaderPlayerJob;
        public int LeaderPlayerLv;
    }
    public struct TeamMemberInfo
    {
        public int PlayerNo;
        public string Name;
        public int JobNo;
        public int Lv;
        public bool IsMainMember;
    }
    public struct PlayerWillInfo
    {
        public int PlayerNo;
        public string Name;
        public int JobNo;
        public int Lv;
        public int EntrySportNo;
        public EntryStateKind EntryState;
    }
}
