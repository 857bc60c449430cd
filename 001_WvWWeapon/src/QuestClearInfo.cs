/*
 * Quest reward data. QuestRewardInfo carries added exp, jexp and money, three numbered sets of
 * item-get flags, unique ids and send-bag flags, and a nested QuestCampaignReward, while
 * QuestClearInfo holds only a quest id.
 */
using System.Net.Sockets;
using UnityEngine;
public struct QuestCampaignReward
{
    public int exp;
    public int jexp;
    public int money;
}
public struct QuestRewardInfo
{
    public int add_exp;
    public int add_jexp;
    public int add_money;
    public bool item1_get;
    public bool item2_get;
    public bool item3_get;
    public long reward1_unique;
    public long reward2_unique;
    public long reward3_unique;
    public bool item1_send_bag;
    public bool item2_send_bag;
    public bool item3_send_bag;
    public QuestCampaignReward addCampaignReward;
}
public struct QuestClearInfo
{
    public int quest_id;
}
