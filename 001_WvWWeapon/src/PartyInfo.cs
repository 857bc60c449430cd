/*
 * Plain data structs for party features. PartyMemberInfo holds one member's name, job, level,
 * seat, HP and MP rates, login state, channel and autohunt_status, while PartyAcceptInfo holds a
 * party's level, reincarnation and fighting-power ranges along with its comment, password and
 * leader.
 */
using System;
using System.Net.Sockets;
using UnityEngine;
public struct PartyMemberInfo
{
    public string name;
    public int jobNo;
    public int lv;
    public int playerNo;
    public SeatNo seatNo;
    public float hpRate;
    public float mpRate;
    public bool logined;
    public int login_channel;
    /// <summary>
    /// Declared with the fully qualified System.Byte, which is the same type as byte.
    /// </summary>
    public global::System.Byte autohunt_status;
}
public struct PartyAcceptInfo
{
    public SeatNo seatNo;
    public int amount;
    public int minLv;
    public int maxLv;
    public string comment;
    public string password;
    public int leader_no;
    public string leader_name;
    public int channel_no;
    public long party_no;
    public int minReincarnation;
    public int maxReincarnation;
    public int min_fighting_power;
    public int max_fighting_power;
}
