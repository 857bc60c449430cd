/*
 * One user raid item entry: id, unique_id, num and a send_bag flag.
 */
using System.Net.Sockets;
using UnityEngine;
public struct UserRaidItemInfo
{
    public int id;
    public long unique_id;
    public int num;
    public bool send_bag;
}
