/*
 * Builds the labels that show a routine campaign's bonus on rewards, and finds the campaign, if
 * any, that is live for a quest, technical battle or challenge dungeon. Each FindActiveCampaign
 * overload reads the element's campaign number, looks it up in the global routine campaign table,
 * and keeps it only while the server clock is inside the campaign's dates. The value formatters
 * take either a ready bonus or a campaign and its magnification, and append the bonus in
 * campaign-colored markup. GetCampaignNPCText combines both sides, scanning the content an NPC
 * offers and returning the campaign tag once one live campaign is found.
 */
using System;
using System.Collections.Generic;
using Torrelix;
using UnityEngine;

public static class RoutineCampaignUtil
{
    /// <summary>
    /// Returns null for a missing element, an unusable campaign number, a number the table does not
    /// hold, or a campaign outside its dates, so callers only need one null check.
    /// </summary>
    public static RoutineCampaignElement FindActiveCampaign(QuestElement element)
    {
        if (element == null)
        {
            return null;
        }
        // The quest table keeps the campaign number as text; text that is not a positive number
        // names no campaign.
        int campaignNo;
        if (!int.TryParse(element.campaignId, out campaignNo) || campaignNo <= 0)
        {
            return null;
        }
        // Find may yield null here; IsActiveCampaign treats null as inactive, so no separate check
        // is needed.
        RoutineCampaignElement routineCampaignElement = GlobalResources.GLOBAL_RESOURCES.routineCampaignData.Find(campaignNo);
        if (!RoutineCampaignUtil.IsActiveCampaign(routineCampaignElement))
        {
            return null;
        }
        return routineCampaignElement;
    }

    /// <summary>
    /// Same lookup as the quest overload, but the campaign number is already an int, so only zero
    /// and negatives are rejected.
    /// </summary>
    public static RoutineCampaignElement FindActiveCampaign(TechnicalBattleElement element)
    {
        if (element == null)
        {
            return null;
        }
        if (element.campaignId <= 0)
        {
            return null;
        }
        RoutineCampaignElement result = GlobalResources.GLOBAL_RESOURCES.routineCampaignData.Find(element.campaignId);
        if (!RoutineCampaignUtil.IsActiveCampaign(result))
        {
            return null;
        }
        return result;
    }

    /// <summary>
    /// Same rule as the technical battle overload: a campaign number of zero or less means no
    /// campaign.
    /// </summary>
    public static RoutineCampaignElement FindActiveCampaign(ChallengeDungeonElement element)
    {
        if (element == null)
        {
            return null;
        }
        if (element.campaignId <= 0)
        {
            return null;
        }
        RoutineCampaignElement result = GlobalResources.GLOBAL_RESOURCES.routineCampaignData.Find(element.campaignId);
        if (!RoutineCampaignUtil.IsActiveCampaign(result))
        {
            return null;
        }
        return result;
    }

    /// <summary>
    /// Both ends of the window are inclusive, so a campaign is live at the exact instants of its
    /// start and end dates.
    /// </summary>
    public static bool IsActiveCampaign(RoutineCampaignElement element)
    {
        if (element == null)
        {
            return false;
        }
        DateTime serverTime = SceneManager.serverTimeManager.SeverTime;
        return serverTime >= element.startDate && serverTime <= element.endDate;
    }

    /// <summary>
    /// A zero bonus shows only the base amount; otherwise the bonus is appended in the campaign
    /// color. A positive bonus gets a bold "+" prefix; a negative one prints with its own minus
    /// sign and no prefix.
    /// </summary>
    public static string GetMoneyValue(int baseVal, int campaignVal, bool moneyAmountColor = false)
    {
        if (campaignVal == 0)
        {
            return CommonUtil.GetTextOfMoneyAmount(baseVal, moneyAmountColor);
        }
        return CommonUtil.GetTextOfMoneyAmount(baseVal, moneyAmountColor) + "[-] <color=#FF8C00> + " + ((campaignVal <= 0) ? string.Empty : "<b>+") + campaignVal.ToString("#,0") + "</b>[-]</color>";
    }

    /// <summary>
    /// Same layout as the money label, but the base uses plain grouped digits and the bonus prints
    /// without separators.
    /// </summary>
    public static string GetEXPValue(int baseVal, int campaignVal)
    {
        if (campaignVal == 0)
        {
            return baseVal.ToString("#,0");
        }
        return baseVal.ToString("#,0") + "[-] <color=#FF8C00> + " + ((campaignVal <= 0) ? string.Empty : "<b>+") + campaignVal.ToString("0") + "</b>[-]</color>";
    }

    /// <summary>
    /// The bonus is the part of the magnification above 1, rounded up. For magnification 1.5 and
    /// base 101: 101 × 0.5 = 50.5, ceiling 51, shown as 101 plus +51. A null campaign gives a bonus
    /// of 0, which prints only the base.
    /// </summary>
    public static string GetEXPValue(int baseVal, RoutineCampaignElement element)
    {
        // Converting the float to decimal first keeps values such as 1.1 exact, so base 100 gives
        // a bonus of exactly 10 instead of a float error that Ceiling would push up to 11.
        decimal bonus = (element == null) ? 0m : ((decimal)element.expMagnification - 1m);
        int campaignVal = (int)Math.Ceiling((decimal)baseVal * bonus);
        return RoutineCampaignUtil.GetEXPValue(baseVal, campaignVal);
    }

    /// <summary>
    /// Same as GetEXPValue(int, int) apart from the bonus color.
    /// </summary>
    public static string GetJEXPValue(int baseVal, int campaignVal)
    {
        if (campaignVal == 0)
        {
            return baseVal.ToString("#,0");
        }
        return baseVal.ToString("#,0") + "[-] <color=#4FDF2F> + " + ((campaignVal <= 0) ? string.Empty : "<b>+") + campaignVal.ToString("0") + "</b>[-]</color>";
    }

    /// <summary>
    /// Same rounding as the EXP overload, using jexpMagnification.
    /// </summary>
    public static string GetJEXPValue(int baseVal, RoutineCampaignElement element)
    {
        decimal bonus = (element == null) ? 0m : ((decimal)element.jexpMagnification - 1m);
        int campaignVal = (int)Math.Ceiling((decimal)baseVal * bonus);
        return RoutineCampaignUtil.GetJEXPValue(baseVal, campaignVal);
    }

    /// <summary>
    /// Same rounding as the EXP overload, using moneyMagnification, and then the money formatter.
    /// </summary>
    public static string GetMoneyValue(int baseVal, RoutineCampaignElement element, bool moneyAmountColor = false)
    {
        decimal bonus = (element == null) ? 0m : ((decimal)element.moneyMagnification - 1m);
        int campaignVal = (int)Math.Ceiling((decimal)baseVal * bonus);
        return RoutineCampaignUtil.GetMoneyValue(baseVal, campaignVal, moneyAmountColor);
    }

    /// <summary>
    /// Unlike the other labels, this one shows only the multiplied total, rounded down, and not the
    /// base plus a bonus. For base 10 and magnification 1.5 it shows 15 in the campaign color.
    /// </summary>
    public static string GetDPValue(int baseVal, RoutineCampaignElement element)
    {
        if (element == null)
        {
            return baseVal.ToString("0");
        }
        // Exactly 1 means no campaign effect, so the plain base is shown.
        if (element.dpMagnification == 1f)
        {
            return baseVal.ToString("0");
        }
        int multipliedVal = Mathf.FloorToInt((float)baseVal * element.dpMagnification);
        return string.Concat(new object[]
        {
            "<color=#FF8C00>",
            multipliedVal,
            "[-]</color>"
        });
    }

    /// <summary>
    /// Shows the base and the floored multiplied value side by side. Base 10 at 1.5 gives "10 →
    /// 15", with the arrow and result in the campaign color.
    /// </summary>
    public static string GetDPValueWithArrow(int baseVal, RoutineCampaignElement element)
    {
        if (element == null)
        {
            return baseVal.ToString("#,0");
        }
        if (element.dpMagnification == 1f)
        {
            return baseVal.ToString("#,0");
        }
        int multipliedVal = Mathf.FloorToInt((float)baseVal * element.dpMagnification);
        return baseVal.ToString("#,0") + "<color=#FF8C00> → " + multipliedVal;
    }

    /// <summary>
    /// Range label: a null campaign or a magnification of exactly 1 shows just "min～max". Otherwise
    /// the bonus range from GetMinMaxValue follows in smaller text.
    /// </summary>
    public static string GetEXPValue(int minVal, int maxVal, RoutineCampaignElement element)
    {
        if (element == null)
        {
            return minVal.ToString("0") + "～" + maxVal.ToString("#,0");
        }
        if (element.expMagnification == 1f)
        {
            return minVal.ToString("0") + "～" + maxVal.ToString("#,0");
        }
        return minVal.ToString("0") + "～" + maxVal.ToString("#,0") + "<size=18>(" + RoutineCampaignUtil.GetMinMaxValue(minVal, maxVal, element.expMagnification);
    }

    public static string GetJEXPValue(int minVal, int maxVal, RoutineCampaignElement element)
    {
        if (element == null)
        {
            return minVal.ToString("#,0") + "～" + maxVal.ToString("#,0");
        }
        if (element.jexpMagnification == 1f)
        {
            return minVal.ToString("#,0") + "～" + maxVal.ToString("#,0");
        }
        return minVal.ToString("#,0") + "～" + maxVal.ToString("#,0") + "<size=18>(" + RoutineCampaignUtil.GetMinMaxValue(minVal, maxVal, element.jexpMagnification);
    }

    public static string GetMoneyValue(int minVal, int maxVal, RoutineCampaignElement element)
    {
        if (element == null)
        {
            return minVal.ToString("#,0") + "～" + maxVal.ToString("#,0");
        }
        if (element.moneyMagnification == 1f)
        {
            return minVal.ToString("#,0") + "～" + maxVal.ToString("#,0");
        }
        return minVal.ToString("#,0") + "～" + maxVal.ToString("#,0") + "<size=18>(" + RoutineCampaignUtil.GetMinMaxValue(minVal, maxVal, element.moneyMagnification);
    }

    /// <summary>
    /// Each end of the range gets its own rounded-up bonus. Min 10, max 25 at magnification 1.2
    /// gives bonuses 2 and 5, shown as "+2～5" in the campaign color.
    /// </summary>
    public static string GetMinMaxValue(int minVal, int maxVal, float magnification)
    {
        decimal bonus = (decimal)magnification - 1m;
        int minBonus = (int)Math.Ceiling((decimal)minVal * bonus);
        int maxBonus = (int)Math.Ceiling((decimal)maxVal * bonus);
        return string.Concat(new string[]
        {
            "<color=#FF8C00>+",
            minBonus.ToString("#,0"),
            "～",
            maxBonus.ToString("#,0"),
            "[-]</color>"
        });
    }

    /// <summary>
    /// The same color code that the bracket-style tags below build in as text.
    /// </summary>
    public const string ROUTINE_CAMPAIGN_COLOR = "[FF8C00]";

    /// <summary>
    /// The localized campaign word wrapped in the campaign color tag.
    /// </summary>
    public static string routineCampaignText
    {
        get
        {
            return "[FF8C00]" + StringTable.GetStringTable(StringTable.TableData.CAMPAIGN) + "[-]";
        }
    }

    /// <summary>
    /// Differs from routineCampaignText only by a full-width space before the closing tag; this is
    /// the form GetCampaignNPCText returns.
    /// </summary>
    public static string routineCampaignTextLine
    {
        get
        {
            return "[FF8C00]" + StringTable.GetStringTable(StringTable.TableData.CAMPAIGN) + "　[-]";
        }
    }

    /// <summary>
    /// Returns routineCampaignTextLine when any content that this NPC's type and shop offer now has
    /// a live campaign, and an empty string otherwise. NPC types other than 17, 2 and 30 always get
    /// the empty string.
    /// </summary>
    public static string GetCampaignNPCText(NPCElement npcElement)
    {
        if (npcElement == null)
        {
            return string.Empty;
        }
        int npcType = npcElement.npcType;
        if (npcType == 17)
        {
            // The clock is read once, so every quest is judged against the same instant.
            DateTime serverTime = SceneManager.serverTimeManager.SeverTime;
            foreach (QuestElement value in GlobalResources.GLOBAL_RESOURCES.questData)
            {
                int campaignNo;
                if (!int.TryParse(value.campaignId, out campaignNo) || campaignNo <= 0)
                {
                    continue;
                }
                // World, world boss and guerrilla raid quests never mark the NPC, even when they
                // carry a campaign.
                if (value.isWorldQuest || value.isWorldBossQuest || value.isGuerrillaRaidQuest)
                {
                    continue;
                }
                if (!value.disp_flg)
                {
                    continue;
                }
                if (!value.isPermitLocale)
                {
                    continue;
                }
                // Only quests tied to this NPC's shop number count.
                if (!QuestUtilBase.isEqualShopNo(value, new int[]
                {
                    npcElement.shopNo
                }))
                {
                    continue;
                }
                if (serverTime < value.dispStartDate || serverTime > value.dispEndDate)
                {
                    continue;
                }
                // special_trigger names a weekday offset by one against DayOfWeek, where Sunday is
                // 0. A value of 2 matches only Monday; 0 or less matches every day.
                if (value.isDailyQuest && value.special_trigger > 0 && value.special_trigger - 1 != (int)serverTime.DayOfWeek)
                {
                    continue;
                }
                if (value.isTimeLimitSet && (serverTime < value.startDateTime || serverTime > value.endDateTime))
                {
                    continue;
                }
                // The first quest that passes every filter and has a live campaign ends the scan.
                if (RoutineCampaignUtil.FindActiveCampaign(value) != null)
                {
                    return RoutineCampaignUtil.routineCampaignTextLine;
                }
            }
            return string.Empty;
        }
        if (npcType == 2)
        {
            ChallengeDungeonElement[] array = GlobalResources.GLOBAL_RESOURCES.challeDungeonData.elements;
            DateTime serverTime = SceneManager.serverTimeManager.SeverTime;
            foreach (ChallengeDungeonElement challengeDungeonElement in array)
            {
                if (challengeDungeonElement.campaignId <= 0)
                {
                    continue;
                }
                // A shop number of zero on either side matches any shop; otherwise the NPC must
                // contain the dungeon's shop.
                if (npcElement.shopNo != 0 && challengeDungeonElement.shop_no != 0 && !npcElement.ContainShopNo(challengeDungeonElement.shop_no))
                {
                    continue;
                }
                if (!challengeDungeonElement.isPermitLocale)
                {
                    continue;
                }
                bool hasStartTime = true;
                bool hasEndTime = true;
                DateTime dateTime = new DateTime();
                DateTime dateTime2 = new DateTime();
                // A full start date with no time starts at 00:00. A time alone means that time on
                // the server's current day. With neither, there is no start limit. ParseExact
                // throws on text that does not fit "yyyy/M/d HH:mm".
                if (!string.IsNullOrEmpty(challengeDungeonElement.start_time))
                {
                    string startHm = challengeDungeonElement.start_time_hm;
                    if (string.IsNullOrEmpty(startHm))
                    {
                        startHm = "00:00";
                    }
                    dateTime = DateTime.ParseExact(challengeDungeonElement.start_time + " " + startHm, "yyyy/M/d HH:mm", System.Globalization.CultureInfo.InvariantCulture);
                }
                else if (!string.IsNullOrEmpty(challengeDungeonElement.start_time_hm))
                {
                    // With start_time_hm "10:00" and the server at 09:30, the start becomes 10:00
                    // today, which is later than now, so the dungeon is skipped.
                    string startDateText = string.Format("{0}/{1}/{2} {3}", new object[]
                    {
                        serverTime.Year,
                        serverTime.Month,
                        serverTime.Day,
                        challengeDungeonElement.start_time_hm
                    });
                    dateTime = DateTime.ParseExact(startDateText, "yyyy/M/d HH:mm", System.Globalization.CultureInfo.InvariantCulture);
                }
                else
                {
                    hasStartTime = false;
                }
                // The start is inclusive: a dungeon opening exactly now still counts.
                if (hasStartTime && dateTime > serverTime)
                {
                    continue;
                }
                // Same rules as the start, but a date with no time ends at 23:59.
                if (!string.IsNullOrEmpty(challengeDungeonElement.end_time))
                {
                    string endHm = challengeDungeonElement.end_time_hm;
                    if (string.IsNullOrEmpty(endHm))
                    {
                        endHm = "23:59";
                    }
                    dateTime2 = DateTime.ParseExact(challengeDungeonElement.end_time + " " + endHm, "yyyy/M/d HH:mm", System.Globalization.CultureInfo.InvariantCulture);
                }
                else if (!string.IsNullOrEmpty(challengeDungeonElement.end_time_hm))
                {
                    string endDateText = string.Format("{0}/{1}/{2} {3}", new object[]
                    {
                        serverTime.Year,
                        serverTime.Month,
                        serverTime.Day,
                        challengeDungeonElement.end_time_hm
                    });
                    dateTime2 = DateTime.ParseExact(endDateText, "yyyy/M/d HH:mm", System.Globalization.CultureInfo.InvariantCulture);
                }
                else
                {
                    hasEndTime = false;
                }
                // The end is exclusive: once the end instant is reached, the dungeon no longer
                // counts.
                if (hasEndTime && dateTime2 <= serverTime)
                {
                    continue;
                }
                if (RoutineCampaignUtil.FindActiveCampaign(challengeDungeonElement) != null)
                {
                    return RoutineCampaignUtil.routineCampaignTextLine;
                }
            }
            return string.Empty;
        }
        if (npcType == 30)
        {
            // Only the battles the table returns for the current server time are checked, and the
            // same shop rule as the dungeons applies.
            List<TechnicalBattleElement> list = GlobalResources.GLOBAL_RESOURCES.technicalBattleData.FindAll(SceneManager.serverTimeManager.SeverTime);
            foreach (TechnicalBattleElement technicalBattleElement in list)
            {
                if (technicalBattleElement.campaignId <= 0)
                {
                    continue;
                }
                if (npcElement.shopNo != 0 && technicalBattleElement.shop_no != 0 && !npcElement.ContainShopNo(technicalBattleElement.shop_no))
                {
                    continue;
                }
                if (RoutineCampaignUtil.FindActiveCampaign(technicalBattleElement) != null)
                {
                    return RoutineCampaignUtil.routineCampaignTextLine;
                }
            }
        }
        // Reached by unknown NPC types and when no technical battle has a live campaign.
        return string.Empty;
    }
}
