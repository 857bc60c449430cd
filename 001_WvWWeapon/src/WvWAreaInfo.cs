/*
 * WvW force score totals, and per-field area data with a force_no and def_count.
 */
using System.Net.Sockets;
using UnityEngine;
public struct WvWForceInfo
{
    public int force_no;
    public int total_score;
    public int today_score;
}
public struct WvWAreaInfo
{
    public int field_no;
    public int force_no;
    public int def_count;
}
