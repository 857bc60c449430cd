/*
 * Builds rich-text lines for item stat descriptions from integer values. SetRandomStatusDesc walks
 * an array of extra status entries, turns each status type into a localized label and hands it to
 * SetRandomParam, which appends one line per non-zero value to a shared string passed by ref.
 * SetNormalParam appends a value wrapped in a color tag picked by GetCompareParamColor from
 * comparing it with a second value.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Collections;
public static partial class ItemDescription
{
    public static string SetRandomStatusDesc(InventoryListResponsePacket.AdditionalStatus_New[] status_array)
    {
        string paramName = string.Empty;
        string strParam = string.Empty;

        if (status_array != null && status_array != null)
        {
            foreach (InventoryListResponsePacket.AdditionalStatus_New status in status_array)
            {
                // Reset per entry, so a "+" marker from one entry never carries into the next.
                paramName = string.Empty;

                // Only positive values get this marker; negative values already print their own
                // minus sign when the number is appended.
                if (status.status_value > 0)
                    paramName += "+";

                // The label is prepended, so the marker ends up after it; with value 5 and the
                // attack label this yields "<label>+", and SetRandomParam then adds a leading "+".
                // Unlisted types keep only the marker, with no label.
                switch (status.status_type)
                {
                    case InventoryListResponsePacket.RandomStatusType.STATUS_TYPE_MIN_ATK:
                    case InventoryListResponsePacket.RandomStatusType.STATUS_TYPE_MAX_ATK:
                        paramName = StringTable.GetStringTable((StringTable.TableData)1287) + paramName;
                        break;
                    case InventoryListResponsePacket.RandomStatusType.STATUS_TYPE_MIN_MATK:
                    case InventoryListResponsePacket.RandomStatusType.STATUS_TYPE_MAX_MATK:
                        paramName = StringTable.GetStringTable((StringTable.TableData)1288) + paramName;
                        break;
                    case InventoryListResponsePacket.RandomStatusType.STATUS_TYPE_DEF:
                        paramName = StringTable.GetStringTable((StringTable.TableData)1289) + paramName;
                        break;
                    case InventoryListResponsePacket.RandomStatusType.STATUS_TYPE_MDEF:
                        paramName = StringTable.GetStringTable((StringTable.TableData)1290) + paramName;
                        break;
                    case InventoryListResponsePacket.RandomStatusType.STATUS_TYPE_STR:
                        paramName = StringTable.GetStringTable((StringTable.TableData)1282) + paramName;
                        break;
                    case InventoryListResponsePacket.RandomStatusType.STATUS_TYPE_VIT:
                        paramName = StringTable.GetStringTable((StringTable.TableData)1284) + paramName;
                        break;
                    case InventoryListResponsePacket.RandomStatusType.STATUS_TYPE_INT:
                        paramName = StringTable.GetStringTable((StringTable.TableData)1283) + paramName;
                        break;
                    case InventoryListResponsePacket.RandomStatusType.STATUS_TYPE_MEN:
                        paramName = StringTable.GetStringTable((StringTable.TableData)1285) + paramName;
                        break;
                    case InventoryListResponsePacket.RandomStatusType.STATUS_TYPE_DEX:
                        paramName = StringTable.GetStringTable((StringTable.TableData)1286) + paramName;
                        break;
                    case InventoryListResponsePacket.RandomStatusType.STATUS_TYPE_HP:
                        paramName = Utility.getStringData(StringTable.TableData.ITEM_DESC_HP) + paramName;
                        break;
                    case InventoryListResponsePacket.RandomStatusType.STATUS_TYPE_SP:
                        paramName = StringTable.GetStringTable((StringTable.TableData)1308) + paramName;
                        break;
                    default:
                        break;
                }

                // Zero values are dropped inside SetRandomParam, so an array of all-zero entries
                // returns an empty string.
                SetRandomParam(status.status_value, paramName, ref strParam);
            }
        }
        return strParam;
    }

    static void SetNormalParam(int selectParam, int compairParam, string ParamName, ref string str)
    {
        string clr = string.Empty;

        // A zero value adds nothing, not even the color tag or newline.
        if (selectParam != 0)
        {
            clr = GetCompareParamColor(selectParam, compairParam);
            // GetCompareParamColor opens the color tag and this line closes it, so each line stays
            // balanced.
            str += ParamName + clr + selectParam + "</color>\n";
        }
    }

    static void SetRandomParam(int selectParam, string ParamName, ref string str)
    {
        string sign = string.Empty;

        if (selectParam != 0)
        {
            sign = "+";

            // With value -3 and the defense label this appends "+<label>-3%<br><br>"; every line
            // ends in two break tags.
            str += sign + ParamName + selectParam + "%<br><br>";
        }
    }

    private static string GetCompareParamColor(int selectParam, int compareParam)
    {
        string clr = string.Empty;

        // The three branches cover every pair of ints, so one tag is always returned: the first
        // tag when the selected value is larger, the second when both are equal, the third when it
        // is smaller.
        if (compareParam < selectParam)
            clr = "<color=#72ff5f>";
        else if (compareParam == selectParam)
            clr = "<color=#bfbfbf>";
        else if (compareParam > selectParam)
            clr = "<color=#ff4c4c>";

        return clr;
    }
}
