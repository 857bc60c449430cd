/*
 * Siege fort data in two shapes that share owner alliance, guild and name, fort, channel, entrance
 * field and battle fields, with elapsed and remaining battle time as TimeSpan. SiegeFortSimpleInfo
 * adds the owner change time as a DateTime, while SiegeFortDetailInfo adds the defence count, item
 * presence and economic value.
 */
using System;
using System.Net.Sockets;
using UnityEngine;
public struct SiegeFortSimpleInfo
{
    public int owner_allience_no;
    public int owner_guild_no;
    public string owner_guild_name;
    public int fort_no;
    public int channel_no;
    public int entrance_field_no;
    public bool battle_exist;
    public TimeSpan battle_past_time;
    public TimeSpan battle_rest_time;
    public DateTime owner_change_time;
}
public struct SiegeFortDetailInfo
{
    public int owner_allience_no;
    public int owner_guild_no;
    public string owner_guild_name;
    public int fort_no;
    public int channel_no;
    public int entrance_field_no;
    public bool battle_exist;
    public TimeSpan battle_past_time;
    public TimeSpan battle_rest_time;
    public int continiou_deffence_count;
    public bool exist_item;
    public int economic_value;
}
