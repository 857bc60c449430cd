/*
 * Coroutine that fetches the equipment list, the inventory bag and clothing item info, then yields
 * a series of EQItemDesc objects: one for the item whose unique number was passed in, then a text
 * entry for each filled weapon and accessory slot, then a stats entry for each of those slots.
 * Each request is awaited in turn, and its callback stores the reply in a local captured by a
 * lambda. Callers receive the descriptions as the yielded values.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;

public static partial class ItemDescription
{
    public static IEnumerator GetEQItemDesc(long item_uid, System.Action<EQItemDesc> dst)
    {
        ItemInfoClothingResponsePacket selectItem = null;
        EquipListResponsePacket eqres = null;
        int compareItemNo = 0;
        ItemInfoClothingResponsePacket clothPacket = null;
        yield return CommonApi.GetEquipListStart((obj) => { eqres = obj; });

        // compareItemNo stays 0 if the unique number is not in the bag.
        yield return GetGemEXPPercent(item_uid, (num) => { compareItemNo = num; });

        // The first callback runs per packet and keeps the packet whose unique number matches
        // item_uid, so a later match replaces an earlier one.
        yield return CommonApi.GetClothingItemInfoStart((packetType, packet) => { 
        if (packet is ItemInfoClothingResponsePacket) {
                if (((ItemInfoClothingResponsePacket) packet).inUniqueNo == item_uid) {
                    selectItem = (ItemInfoClothingResponsePacket) packet;
                }
            }
        }, (obj) => { clothPacket = obj; });
        
        {
            // This entry is yielded even when no packet matched, leaving desc and param unset.
            EQItemDesc eqd = new EQItemDesc();
            StringBuilder sb = new StringBuilder();
            // desc gathers every entry's text and param every entry's value, each joined by
            // spaces, e.g. "10 5 3".
            if (selectItem != null && selectItem.resultExtraDesc != null)
            {
                int cnt = selectItem.resultExtraDesc.Length;
                for (int i = 0; i < cnt; i++)
                {
                    if (i > 0) sb.Append(" ");
                    // The type string is parsed as an int, so non-numeric text throws
                    // FormatException.
                    eqd.desc = (i > 0 ? eqd.desc + " " : "") + (DataManager.GetInstance().GetLocalText(DataManager.CurrentLanguage, int.Parse(selectItem.resultExtraDesc[i].type)));
                    sb.Append(((IDParamData) selectItem.resultExtraDesc[i].param).param);
                    eqd.param = sb.ToString();
                }
            }

            yield return eqd;
        }
        ////무기상세
        if (eqres != null)
        {
            ItemInfoClothingResponsePacket item = null;
            // Indices 0 to 5 read weapon slots and 6 to 11 read accessory slots at i - 6, so each
            // array needs at least six entries.
            for (int i = 0; i < 12; i++)
            {
                if (i < 6)
                {
                    item = eqres.inEquipWeapon[i];
                }
                else
                {
                    if (item != selectItem) item = eqres.inEquipAccessory[i - 6];
                    else continue;
                }
                // A unique number of 0 marks an empty slot, which gets no entry.
                if (item.inUniqueNo == 0) continue;
                EQItemDesc eqd = new EQItemDesc();
                StringBuilder sb = new StringBuilder();
                if (item.resultExtraDesc != null)
                {
                    int cnt = item.resultExtraDesc.Length;
                    for (int j = 0; j < cnt; j++)
                    {
                        if (j > 0) sb.Append(" ");
                        eqd.desc = j > 0 ? eqd.desc + " " + C_Localizer.GetText(item.resultExtraDesc[j].type) : C_Localizer.GetText(item.resultExtraDesc[j].type); 
                               sb.Append(((IDParamData) item.resultExtraDesc[j].param).param);
                        eqd.param = sb.ToString();
                    }
                }

                yield return eqd;
            }
            
            //강화석,보석 
            for (int i = 0; i < 12; i++)
            {
                if (i < 6)
                {
                    item = eqres.inEquipWeapon[i];
                }
                else
                {
                    if (item != selectItem) item = eqres.inEquipAccessory[i - 6];
                    else continue;
                }
                // Unlike the first loop, null slots are also skipped here.
                if (item == null) continue;
                if (item.inUniqueNo == 0) continue;

                EQItemDesc eqd = new EQItemDesc();
                eqd.upg_cnt = item.inUpgCnt;
                if (item.attribute != null && item.attribute.Count > 0)
                {
                    eqd.attribute = (ElementType) item.attribute[0].type;
                    // Element name and icon come from the first attribute of this item.
                    eqd.attName = C_Localizer.GetText(item.attribute[0].hName);
                    eqd.attIconName = item.attribute[0].hIconName;
                }

                eqd.slotCap = item.slotCap;
                eqd.slotCnt = item.slotInfo.Length;
                eqd.slotInfo = new List<int>();
                // The list starts with slotCap zeros, and each filled slot index is then set to 1;
                // slotCap 3 with slotInfo {0, 2} gives [1, 0, 1]. Every slotInfo value must be
                // below slotCap, or the indexer throws ArgumentOutOfRangeException.
                for (int j = 0; j < eqd.slotCap; j++)
                {
                    eqd.slotInfo.Add(0);
                }
                for (int n = 0; n < eqd.slotCnt; n++)
                {
                    eqd.slotInfo[item.slotInfo[n]] = 1;
                }
                // If this item's number equals the number found for item_uid, exp_per is 125;
                // otherwise it is 100.
                eqd.exp_per = compareItemNo == item.inItemNo ? 125 : 100;

                yield return eqd;
            }
        }
    }
    /// <summary>
    /// Scans the bag and reports the item number of the first entry with a matching unique number;
    /// with no match, result is never called.
    /// </summary>
    static IEnumerator GetGemEXPPercent(long compare_uid, System.Action<int> result)
    {
        yield return CommonApi.GetInventoryItemListStart((obj) => {
            foreach (var item in obj.inBag)
            {
                if(item.itemUniqueNo == compare_uid)
                {
                    result(item.itemNo);
                    break;
                }
            }
        });
    }
}
