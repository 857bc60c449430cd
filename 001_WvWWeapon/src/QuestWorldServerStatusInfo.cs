/*
 * Per-quest server status with a force_start flag and a graid_join_num count.
 */
using System.Net.Sockets;
using UnityEngine;
public struct QuestWorldServerStatusInfo
{
    public int quest_id;
    public bool force_start;
    public int graid_join_num;
}
