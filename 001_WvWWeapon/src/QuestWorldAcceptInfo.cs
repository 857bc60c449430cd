/*
 * Pairs a quest id with its accept_cnt count.
 */
using System.Net.Sockets;
using UnityEngine;
public struct QuestWorldAcceptInfo
{
    public int quest_id;
    public int accept_cnt;
}
