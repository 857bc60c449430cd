/*
 * Builds weapon and armor tooltip text into an EQItemDesc and delivers it through a
 * caller-supplied callback. Both public builders follow the same order: upgrade progress and
 * maximum level, a kind/category label, combat lines coloured by GetCompareParamColor against a
 * compared item, then stat bonuses from SetAddStatusDesc. Element and slot fields come last, from
 * SetElementAndSlots when a packet exists and from fixed defaults when it does not. No state is
 * shared between calls: desc, line and param are locals passed by ref to the helpers, so the order
 * of the appends decides the order of the tooltip text.
 */
using System.Collections.Generic;

public static partial class ItemDescription {
    /// <summary>
    /// Builds the weapon tooltip into a fresh EQItemDesc and hands it to dst once, at the end.
    /// Attack values come from the packet when there is one and are coloured against the compared
    /// weapon's packet.
    /// </summary>
    public static void SetWeaponDescImpl(System.Action<ItemDescription.EQItemDesc> dst, ItemInfoWeaponResponsePacket selectItem, ItemElement item_ele, int type, ItemElement compare, ItemInfoWeaponResponsePacket compare_wep_packet, byte arousalCount) {
        ItemDescription.EQItemDesc itemDesc = new ItemDescription.EQItemDesc();
        string desc = string.Empty;
        string param = string.Empty;
        int upgradeLv = 0;
        // The level counts only when there is a packet, its count is non-zero and the item can be
        // upgraded; otherwise it stays 0, which SetAddStatusDesc treats as no upgrade bonus.
        if (selectItem != null && selectItem.inUpgradeCount != 0 && item_ele.isUpgradePossibleEquipType) {
            upgradeLv = selectItem.inUpgradeCount;
        }
        int compareUpgradeLv = 0;
        // The compared level needs both the compared packet and the compared element, so a
        // compared element without a packet is treated as level 0.
        if (compare_wep_packet != null && compare_wep_packet.inUpgradeCount != 0 && compare != null && compare.isUpgradePossibleEquipType) {
            compareUpgradeLv = compare_wep_packet.inUpgradeCount;
        }

        // Progress is computed only for an upgradable item that has a non-zero upgrade count, so
        // exp_per keeps its default otherwise.
        if (item_ele.isUpgradePossibleEquipType && selectItem != null && selectItem.inUpgradeCount != 0) {
            int expPer = GetExpPercent(item_ele, selectItem.inUpgradeCount, selectItem.Exp, arousalCount);
            itemDesc.exp_per = expPer;
            desc += string.Format("", StringTable.GetStringTable((StringTable.TableData)1633), expPer);
        }

        if (item_ele.isUpgradePossibleEquipType && item_ele.upgMaxLv != 0) {
            desc += string.Format("", StringTable.GetStringTable((StringTable.TableData)1634), item_ele.upgMaxLv);
        }

        desc += string.Format("", StringTable.GetStringTable((StringTable.TableData)220), StringTable.GetStringTable((StringTable.TableData)221));
        // The category label comes from the weapon category table keyed by the item's subkind; if
        // no row matches, no label is added.
        WeaponCategoryElement category = GlobalResources.GLOBAL_RESOURCES.weaponCategoryData.find(item_ele.itemsubKind);
        if (category != null) {
            desc = desc + category.weaponCategoryName + "";
        }

        // line stays null until a stat is appended; C# string concatenation treats null as empty,
        // so appending it to desc adds nothing when no stat line was built.
        string line = null;
        // A packet's rolled values replace the element's base values, so an owned weapon shows its
        // own attack rather than the catalogue value.
        int minAtk = selectItem != null ? selectItem.inMinATK : item_ele.minATK;
        int maxAtk = selectItem != null ? selectItem.inMaxATK : item_ele.maxATK;
        int minMatk = selectItem != null ? selectItem.inMinMATK : item_ele.minMATK;
        int maxMatk = selectItem != null ? selectItem.inMaxMATK : item_ele.maxMATK;
        // With no compared packet, every compared value is 0, so the colours are computed against
        // 0.
        int compareMinAtk = compare_wep_packet != null ? compare_wep_packet.inMinATK : 0;
        int compareMaxAtk = compare_wep_packet != null ? compare_wep_packet.inMaxATK : 0;
        int compareMinMatk = compare_wep_packet != null ? compare_wep_packet.inMinMATK : 0;
        int compareMaxMatk = compare_wep_packet != null ? compare_wep_packet.inMaxMATK : 0;

        // param collects the attack ranges without colours, alongside the coloured line.
        if (minAtk != 0 || maxAtk != 0) {
            string atkLabel = StringTable.GetStringTable((StringTable.TableData)1287) + "";
            line = line + atkLabel + GetCompareParamColor(minAtk, compareMinAtk) + minAtk + "" + GetCompareParamColor(maxAtk, compareMaxAtk) + maxAtk + "";
            param = param + atkLabel + minAtk + "" + maxAtk + "";
        }
        if (minMatk != 0 || maxMatk != 0) {
            string matkLabel = StringTable.GetStringTable((StringTable.TableData)1288) + "";
            line = line + matkLabel + GetCompareParamColor(minMatk, compareMinMatk) + minMatk + "" + GetCompareParamColor(maxMatk, compareMaxMatk) + maxMatk + "";
            param = param + matkLabel + minMatk + "" + maxMatk + "";
        }
        // Bonus physical and magic defence lines are added only when non-zero, while HIT below is
        // always handed to SetNormalParam.
        if (item_ele.adddef != 0) {
            SetNormalParam(item_ele.adddef, compare != null ? compare.adddef : 0, StringTable.GetStringTable((StringTable.TableData)293) + "", ref line);
        }
        if (item_ele.addmagdef != 0) {
            SetNormalParam(item_ele.addmagdef, compare != null ? compare.addmagdef : 0, StringTable.GetStringTable((StringTable.TableData)294) + "", ref line);
        }
        SetNormalParam(item_ele.HIT, compare != null ? compare.HIT : 0, StringTable.GetStringTable((StringTable.TableData)1291) + "", ref line);

        // The combat lines are placed before the stat bonuses appended by SetAddStatusDesc.
        desc += line;
        SetAddStatusDesc(item_ele, compare, upgradeLv, compareUpgradeLv, ref desc);
        itemDesc.desc = desc;
        itemDesc.param = param;

        itemDesc.upg_cnt = upgradeLv;
        if (selectItem != null) {
            // An owned item takes its element and slots from the packet; without one, the else
            // branch sets a neutral element, an empty slot list and zero counts, so these fields
            // are always assigned.
            SetElementAndSlots(ref itemDesc, item_ele, selectItem.element_no, selectItem.slot_item_no, selectItem.slot_cap, selectItem.slot_cnt);
        } else {
            itemDesc.attribute = (ElementType)0;
            itemDesc.attIconName = string.Empty;
            itemDesc.attName = string.Empty;
            itemDesc.slotInfo = new List<int>();
            itemDesc.slotCnt = 0;
            itemDesc.slotCap = 0;
        }

        dst(itemDesc);
    }

    /// <summary>
    /// Builds the armor tooltip the same way as the weapon one, but takes attack from the compared
    /// element instead of a packet, and takes defence from the packet. It hands the finished
    /// EQItemDesc to dst once.
    /// </summary>
    public static void SetArmorDescImpl(System.Action<ItemDescription.EQItemDesc> dst, ItemInfoClothingResponsePacket selectItem, ItemElement item_ele, int type, ItemElement compare, ItemInfoClothingResponsePacket compare_cloth_packet, byte arousalCount) {
        ItemDescription.EQItemDesc itemDesc = new ItemDescription.EQItemDesc();
        string desc = string.Empty;
        string param = string.Empty;
        int upgradeLv = 0;
        if (selectItem != null && selectItem.inUpgradeCount != 0 && item_ele.isUpgradePossibleEquipType) {
            upgradeLv = selectItem.inUpgradeCount;
        }
        int compareUpgradeLv = 0;
        if (compare_cloth_packet != null && compare_cloth_packet.inUpgradeCount != 0 && compare != null && compare.isUpgradePossibleEquipType) {
            compareUpgradeLv = compare_cloth_packet.inUpgradeCount;
        }

        if (item_ele.isUpgradePossibleEquipType && selectItem != null && selectItem.inUpgradeCount != 0) {
            int expPer = GetExpPercent(item_ele, selectItem.inUpgradeCount, selectItem.Exp, arousalCount);
            itemDesc.exp_per = expPer;
            desc += string.Format("", StringTable.GetStringTable((StringTable.TableData)1633), expPer);
        }

        if (item_ele.isUpgradePossibleEquipType && item_ele.upgMaxLv != 0) {
            desc += string.Format("", StringTable.GetStringTable((StringTable.TableData)1634), item_ele.upgMaxLv);
        }

        desc += string.Format("", StringTable.GetStringTable((StringTable.TableData)220), StringTable.GetStringTable((StringTable.TableData)222));
        int subKind = item_ele.itemsubKind;
        // Subkinds 1 to 4, 42 and 52 each append their own label; any other subkind adds no kind
        // label.
        switch (subKind) {
        case 1:
            desc = desc + StringTable.GetStringTable((StringTable.TableData)228) + "";
            break;
        case 2:
            desc = desc + StringTable.GetStringTable((StringTable.TableData)230) + "";
            break;
        case 3:
            desc = desc + StringTable.GetStringTable((StringTable.TableData)229) + "";
            break;
        case 4:
            desc = desc + StringTable.GetStringTable((StringTable.TableData)231) + "";
            break;
        default:
            if (subKind == 42) {
                desc = desc + StringTable.GetStringTable((StringTable.TableData)251) + "";
            } else if (subKind == 52) {
                desc = desc + StringTable.GetStringTable((StringTable.TableData)267) + "";
            }
            break;
        }

        string line = null;
        // Unlike the weapon path, the compared attack values come from the compared element, not
        // from a packet, and are 0 when compare is null.
        int compareMinAtk = compare != null ? compare.minATK : 0;
        int compareMaxAtk = compare != null ? compare.maxATK : 0;
        int compareMinMatk = compare != null ? compare.minMATK : 0;
        int compareMaxMatk = compare != null ? compare.maxMATK : 0;

        // The attack line also appears when only the compared item has attack, and it is never
        // shown for subkind 52.
        if ((item_ele.minATK != 0 || item_ele.maxATK != 0 || compareMinAtk != 0 || compareMaxAtk != 0) && item_ele.itemsubKind != 52) {
            // Colours are taken before the compared values are raised, so they still reflect the
            // real comparison.
            string minColor = GetCompareParamColor(item_ele.minATK, compareMinAtk);
            string maxColor = GetCompareParamColor(item_ele.maxATK, compareMaxAtk);
            // The shown value is the larger of the two. For example, item minATK 10 against
            // compared 15 shows 15, and item 20 against compared 15 shows 20.
            if (compareMinAtk < item_ele.minATK) {
                compareMinAtk = item_ele.minATK;
            }
            if (compareMaxAtk < item_ele.maxATK) {
                compareMaxAtk = item_ele.maxATK;
            }
            line = line + StringTable.GetStringTable((StringTable.TableData)1287) + "" + minColor + "" + compareMinAtk + "" + maxColor + "" + compareMaxAtk + "";
        }

        // Magic attack follows the same rules: it is shown even when only the compared item has
        // it, the colour comes before the raise, the larger value is displayed, and subkind 52 is
        // skipped.
        if ((item_ele.minMATK != 0 || item_ele.maxMATK != 0 || compareMinMatk != 0 || compareMaxMatk != 0) && item_ele.itemsubKind != 52) {
            string minColor = GetCompareParamColor(item_ele.minMATK, compareMinMatk);
            string maxColor = GetCompareParamColor(item_ele.maxMATK, compareMaxMatk);
            if (compareMinMatk < item_ele.minMATK) {
                compareMinMatk = item_ele.minMATK;
            }
            if (compareMaxMatk < item_ele.maxMATK) {
                compareMaxMatk = item_ele.maxMATK;
            }
            line = line + StringTable.GetStringTable((StringTable.TableData)1288) + "" + minColor + "" + compareMinMatk + "" + maxColor + "" + compareMaxMatk + "";
        }

        // Defence uses the packet values when the item is owned and is compared against the
        // compared packet, or against 0 without one.
        int def = selectItem != null ? selectItem.inDEF : item_ele.DEF;
        int mdef = selectItem != null ? selectItem.inMDEF : item_ele.MDEF;
        int compareDef = compare_cloth_packet != null ? compare_cloth_packet.inDEF : 0;
        int compareMdef = compare_cloth_packet != null ? compare_cloth_packet.inMDEF : 0;

        // param receives only defence and magic defence for armor, without colours; the attack
        // lines go into line alone.
        if (def != 0) {
            string defColor = GetCompareParamColor(def, compareDef);
            string defLabel = StringTable.GetStringTable((StringTable.TableData)1289) + "";
            line = line + defLabel + defColor + def + "";
            param = param + defLabel + def + "";
        }
        if (item_ele.adddef != 0) {
            SetNormalParam(item_ele.adddef, compare != null ? compare.adddef : 0, StringTable.GetStringTable((StringTable.TableData)293) + "", ref line);
        }
        if (mdef != 0) {
            string mdefColor = GetCompareParamColor(mdef, compareMdef);
            string mdefLabel = StringTable.GetStringTable((StringTable.TableData)1290) + "";
            line = line + mdefLabel + mdefColor + mdef + "";
            param = param + mdefLabel + mdef + "";
        }
        if (item_ele.addmagdef != 0) {
            SetNormalParam(item_ele.addmagdef, compare != null ? compare.addmagdef : 0, StringTable.GetStringTable((StringTable.TableData)294) + "", ref line);
        }
        SetNormalParam(item_ele.HIT, compare != null ? compare.HIT : 0, StringTable.GetStringTable((StringTable.TableData)1291) + "", ref line);

        desc += line;
        SetAddStatusDesc(item_ele, compare, upgradeLv, compareUpgradeLv, ref desc);
        itemDesc.desc = desc;
        itemDesc.param = param;

        itemDesc.upg_cnt = upgradeLv;
        if (selectItem != null) {
            SetElementAndSlots(ref itemDesc, item_ele, selectItem.element_no, selectItem.slot_item_no, selectItem.slot_cap, selectItem.slot_cnt);
        } else {
            itemDesc.attribute = (ElementType)0;
            itemDesc.attIconName = string.Empty;
            itemDesc.attName = string.Empty;
            itemDesc.slotInfo = new List<int>();
            itemDesc.slotCnt = 0;
            itemDesc.slotCap = 0;
        }

        dst(itemDesc);
    }

    /// <summary>
    /// Adds the HP, SP and five base-stat lines to desc, each coloured against the compared
    /// element's values. The compared values are all 0 when compare is null.
    /// </summary>
    private static void SetAddStatusDesc(ItemElement item_ele, ItemElement compare, int lv, int compare_lv, ref string desc) {
        string text = string.Empty;
        // Only levels above 1 add growth: level 0 or 1 gives 0 extra steps. For example, level 3
        // with adjustHP 100 and upgHpUpVal 5 gives 100 + 5 × 2 = 110.
        int upgradeCount = UnityEngine.Mathf.Max(lv - 1, 0);
        int hp = item_ele.adjustHP + item_ele.upgHpUpVal * upgradeCount;
        int sp = item_ele.adjustSP + item_ele.upgSpUpVal * upgradeCount;
        // The five base stats come straight from the element and do not grow with upgrades; only
        // HP and SP scale.
        int str = item_ele.adjustSTR;
        int vit = item_ele.adjustVIT;
        int intel = item_ele.adjustINT;
        int men = item_ele.adjustMEN;
        int dex = item_ele.adjustDEX;

        int compareUpgradeCount = UnityEngine.Mathf.Max(compare_lv - 1, 0);
        int compareHp = compare != null ? compare.adjustHP + compare.upgHpUpVal * compareUpgradeCount : 0;
        int compareSp = compare != null ? compare.adjustSP + compare.upgSpUpVal * compareUpgradeCount : 0;
        int compareStr = compare != null ? compare.adjustSTR : 0;
        int compareVit = compare != null ? compare.adjustVIT : 0;
        int compareInt = compare != null ? compare.adjustINT : 0;
        int compareMen = compare != null ? compare.adjustMEN : 0;
        int compareDex = compare != null ? compare.adjustDEX : 0;

        // The order of these calls fixes the order of the bonus lines in the tooltip.
        SetNormalParam(hp, compareHp, StringTable.GetStringTable((StringTable.TableData)1307) + "", ref text);
        SetNormalParam(sp, compareSp, StringTable.GetStringTable((StringTable.TableData)1308) + "", ref text);
        SetNormalParam(str, compareStr, StringTable.GetStringTable((StringTable.TableData)1282) + "", ref text);
        SetNormalParam(vit, compareVit, StringTable.GetStringTable((StringTable.TableData)1284) + "", ref text);
        SetNormalParam(intel, compareInt, StringTable.GetStringTable((StringTable.TableData)1283) + "", ref text);
        SetNormalParam(men, compareMen, StringTable.GetStringTable((StringTable.TableData)1285) + "", ref text);
        SetNormalParam(dex, compareDex, StringTable.GetStringTable((StringTable.TableData)1286) + "", ref text);
        desc += text;
    }

    /// <summary>
    /// Progress toward the next upgrade level in whole percent, from the item level table.
    /// </summary>
    private static int GetExpPercent(ItemElement item_ele, int upgradeCount, int exp, byte arousalCount) {
        int expPer = 0;
        // Experience needed is the difference between the table exp of the next level and of the
        // current one. If the next level has no row, the percent stays 0.
        ItemLevelElement nextLevel = GlobalResources.GLOBAL_RESOURCES.itemLevelData.find(upgradeCount + 1);
        if (nextLevel != null) {
            int needExp = GlobalResources.GLOBAL_RESOURCES.itemLevelData.find(upgradeCount + 1).exp - GlobalResources.GLOBAL_RESOURCES.itemLevelData.find(upgradeCount).exp;
            if (arousalCount > 0) {
                // Each arousal multiplies the requirement by 1.2, truncated to int. For example,
                // needExp 1000 with arousal 2 gives 1440, and exp 720 then gives 50 percent.
                needExp = (int)(needExp * System.Math.Pow(1.2f, arousalCount));
            }
            expPer = UnityEngine.Mathf.FloorToInt((float)exp / needExp * 100f);
        }
        // At or past the maximum upgrade level, an item flagged isAstra replaces any computed
        // value with the stock-exp percent for its item level.
        if (upgradeCount >= item_ele.upgMaxLv && item_ele.isAstra) {
            expPer = GlobalResources.GLOBAL_RESOURCES.itemAstraStockExpData.GetStockExpPercent(item_ele.itemLv, exp);
        }
        return expPer;
    }

    /// <summary>
    /// Element and slots of a described item, from its packet values.
    /// </summary>
    private static void SetElementAndSlots(ref EQItemDesc itemDesc, ItemElement item_ele, int element_no, int[] slot_item_no, int slot_cap, int slot_cnt) {
        // The packet's element number sets the attribute first; an element fixed on the item
        // definition below overrides it.
        ElementType elementType = CommonUtil.GetElemntType(element_no);
        if (elementType != (ElementType)0) {
            itemDesc.attribute = elementType;
            itemDesc.attIconName = CommonUtil.GetElementIconName(element_no);
            itemDesc.attName = CommonUtil.GetElementTypeName(itemDesc.attribute, true);
        } else {
            itemDesc.attribute = (ElementType)0;
            itemDesc.attIconName = string.Empty;
            // The name is still looked up for element type 0, while a description without a
            // packet leaves it empty.
            itemDesc.attName = CommonUtil.GetElementTypeName(itemDesc.attribute, true);
        }
        ItemElementFixEquipElement fixElement = item_ele.GetElementFixEquipElement();
        if (fixElement != null) {
            // A fixed element always replaces the attribute and name, but the icon changes only
            // when the fixed element supplies a non-empty path; otherwise the icon from the packet
            // is kept.
            itemDesc.attribute = fixElement.GetElementType();
            itemDesc.attName = CommonUtil.GetElementTypeName(itemDesc.attribute, true);
            string fixIconName = fixElement.GetElementIconPath();
            if (!string.IsNullOrEmpty(fixIconName)) {
                itemDesc.attIconName = fixIconName;
            }
        }
        itemDesc.slotInfo = new List<int>();
        // Slot item numbers are copied only when the capacity is positive.
        if (0 < slot_cap) {
            // Every entry of slot_item_no is copied, whatever slot_cnt says; slot_cnt and slot_cap
            // are stored unchanged below.
            foreach (int slotItemNo in slot_item_no) {
                itemDesc.slotInfo.Add(slotItemNo);
            }
        }
        itemDesc.slotCnt = slot_cnt;
        itemDesc.slotCap = slot_cap;
    }
}
