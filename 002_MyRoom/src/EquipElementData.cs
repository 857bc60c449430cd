/*
 * Value-type bundle, so assignment copies all three fields together.
 */
using UnityEngine;

public struct EquipElementData
{
    public ItemInfo itemInfo;
    public ItemElement equipElement;
    public long uniqueID;
}
