/*
 * Builds an item's description text by starting from the item's own description and appending
 * localized fragments from StringTable, one block after another. The blocks run in this order:
 * trade status, the recycle, element-fix and dual-equip notes, equip level, equippable jobs,
 * upgrade cap, weapon category, gender, a section chosen by item kind, weight, stack size,
 * unlocking character and fixed-element effect. Data is read from the ItemElement, the global job
 * and weapon-category tables, the account's course types and a Bag. Two structs are also declared
 * that pair description text with equipment details.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// アイテム概要・説明を生成するクラス
/// </summary>
public static partial class ItemDescription
{
    /// <summary>
    /// アイテム概要・説明を返す
    /// </summary>
    /// <param name="itemElement"></param>
    /// <returns>概要・説明</returns>
    public static string CreateDescription(ItemElement itemElement)
    {
        // Every later step only appends to this string, so the order of the blocks below is the
        // order of sections in the returned text.
        string description = itemElement.jpDescription + "";

        // The trade state and the released and type-release character numbers used further down
        // are all read from this one Bag instance.
        InventoryListResponsePacket.Bag bag = new InventoryListResponsePacket.Bag();
        // Slot-attach items show the bag's trade state directly: states 3 and 2 each add their own
        // text, and any other state adds nothing.
        if (itemElement.isSlotAttachItem)
        {
            int slotTradeState = bag.tradeState;
            if (slotTradeState == 3)
            {
                description = description + "" + StringTable.GetStringTable(StringTable.TableData.SLOT_ATTACH_TRADE_STATE_3) + "";
            }
            else if (slotTradeState == 2)
            {
                description = description + "" + StringTable.GetStringTable(StringTable.TableData.SLOT_ATTACH_TRADE_STATE_2) + "";
            }
        }
        else
        {
            // Limit 3 applies to any item that is not a trade master. Trade masters get limit 2
            // when isTrade is 1 and limit 1 otherwise.
            int tradeLimit = itemElement.isTradeMaster ? (itemElement.isTrade == 1 ? 2 : 1) : 3;
            // Example: a trade master with isTrade 1 has limit 2, so bag state 2 adds
            // TRADE_LIMIT_2 and bag state 3 adds TRADE_STATE_3. With limit 1 and a state of 1 or
            // lower, nothing is added.
            if (bag.tradeState <= tradeLimit)
            {
                if (tradeLimit == 3)
                {
                    description = description + "" + StringTable.GetStringTable(StringTable.TableData.TRADE_LIMIT_3) + "";
                }
                else if (tradeLimit == 2)
                {
                    description = description + "" + StringTable.GetStringTable(StringTable.TableData.TRADE_LIMIT_2) + "";
                }
            }
            else
            {
                int bagTradeState = bag.tradeState;
                if (bagTradeState == 3)
                {
                    description = description + "" + StringTable.GetStringTable(StringTable.TableData.TRADE_STATE_3) + "";
                }
                else if (bagTradeState == 2)
                {
                    description = description + "" + StringTable.GetStringTable(StringTable.TableData.TRADE_STATE_2) + "";
                }
            }
        }

        if (itemElement.isRecycle)
        {
            description = description + "" + StringTable.GetStringTable(StringTable.TableData.RECYCLE_ITEM_TEXT) + "";
        }

        if (itemElement.IsElementFixEquip())
        {
            description = description + "" + StringTable.GetStringTable(StringTable.TableData.ELEMENT_FIX_EQUIP_TEXT) + "";
        }

        if (itemElement.dualEquip)
        {
            description = description + StringTable.GetStringTable(StringTable.TableData.DUAL_EQUIP_TEXT) + "";
        }

        // The equip level is shown only for equipment and only when it is nonzero.
        if (itemElement.isEquipItem && itemElement.equipLv != 0)
        {
            description = string.Concat(new object[] { description, StringTable.GetStringTable(StringTable.TableData.EQUIP_LV), "", itemElement.equipLv, "" });
        }

        string jobText = string.Format("", StringTable.GetStringTable(StringTable.TableData.EQUIP_JOB));
        bool hasJob = false;
        string jobTreeFormat = StringTable.GetStringTable(StringTable.TableData.EQUIP_JOB_TREE_FORMAT);
        string lineBreak = StringTable.GetStringTable(StringTable.TableData.LINE_BREAKE);

        // Job IDs that FindByJobID cannot resolve are skipped, so hasJob becomes true only if at
        // least one job was found. Each name is followed by lineBreak, and jobs for which
        // CheckJobTree is true are wrapped in the tree format.
        List<int> equipJobList = itemElement.GetEquipJobID();
        foreach (int jobID in equipJobList)
        {
            JobElement jobElement = GlobalResources.GLOBAL_RESOURCES.jobData.FindByJobID(jobID);
            if (jobElement == null)
            {
                continue;
            }

            if (GlobalResources.GLOBAL_RESOURCES.jobData.CheckJobTree(jobID))
            {
                jobText = jobText + string.Format(jobTreeFormat, jobElement.shortname) + lineBreak;
            }
            else
            {
                jobText = jobText + jobElement.shortname + lineBreak;
            }
            hasJob = true;
        }

        // This compares a single character with lineBreak, so the trailing break is trimmed only
        // when lineBreak is exactly one character long.
        if (jobText.Length >= 1)
        {
            if (jobText[jobText.Length - 1].ToString() == lineBreak)
            {//末尾改行されてたら消しておしゃれにする
                jobText = jobText.Remove(jobText.Length - 1);
            }
        }
        jobText += "";

        // The job section is appended only when at least one job resolved, so items with no valid
        // jobs get no job heading.
        if (hasJob)
        {
            description += jobText;
        }

        // A zero upgMaxLv means no cap is shown.
        if (itemElement.upgMaxLv != 0)
        {
            description += string.Format("", StringTable.GetStringTable(StringTable.TableData.REINFORCE_WEAPON_MAX_LV), itemElement.upgMaxLv);
        }

        if (itemElement.isWeaponCategory)
        {
            WeaponCategoryData weaponCategoryData = GlobalResources.GLOBAL_RESOURCES.weaponCategoryData;

            description += string.Format("", StringTable.GetStringTable(StringTable.TableData.EQUIP_TYPE), StringTable.GetStringTable(StringTable.TableData.EQUIP_TYPE_WEAPON_CATEGORY));
            // The result of find is dereferenced directly, so this relies on the weapon-category
            // table having an entry for the item's itemsubKind.
            description = description + weaponCategoryData.find(itemElement.itemsubKind).weaponCategoryName + "";
        }

        int gender = itemElement.gender;
        // Only gender values 1 and 2 add text; any other value leaves the description unchanged.
        if (gender == 1)
        {
            description += string.Format("", StringTable.GetStringTable(StringTable.TableData.EQUIP_GENDER), StringTable.GetStringTable(StringTable.TableData.EQUIP_GENDER_1));
        }
        else if (gender == 2)
        {
            description += string.Format("", StringTable.GetStringTable(StringTable.TableData.EQUIP_GENDER), StringTable.GetStringTable(StringTable.TableData.EQUIP_GENDER_2));
        }

        // Kinds 2 and 3 get the full parameter text from CommonUtil instead of a type label. Kind
        // 6 also appends the weapon-category name, with the same lookup rule as above. Kind 7 adds
        // a subtype for itemsubKind 1 to 3, and kinds not listed add nothing.
        switch (itemElement.itemKind)
        {
            case 1:
                description += string.Format("", StringTable.GetStringTable(StringTable.TableData.EQUIP_TYPE), StringTable.GetStringTable(StringTable.TableData.EQUIP_TYPE_1));
                break;
            case 2:
            case 3:
                description += CommonUtil.GetAllParamText(null, itemElement);
                break;
            case 4:
                description += string.Format("", StringTable.GetStringTable(StringTable.TableData.EQUIP_TYPE), StringTable.GetStringTable(StringTable.TableData.EQUIP_TYPE_4));
                break;
            case 5:
                description += string.Format("", StringTable.GetStringTable(StringTable.TableData.EQUIP_TYPE), StringTable.GetStringTable(StringTable.TableData.EQUIP_TYPE_5));
                break;
            case 6:
                description += string.Format("", StringTable.GetStringTable(StringTable.TableData.EQUIP_TYPE), StringTable.GetStringTable(StringTable.TableData.EQUIP_TYPE_6));
                description = description + GlobalResources.GLOBAL_RESOURCES.weaponCategoryData.find(itemElement.itemsubKind).weaponCategoryName + "";
                break;
            case 7:
                description += string.Format("", StringTable.GetStringTable(StringTable.TableData.EQUIP_TYPE), StringTable.GetStringTable(StringTable.TableData.EQUIP_TYPE_7));
                if (itemElement.itemsubKind == 1)
                {
                    description += StringTable.GetStringTable(StringTable.TableData.EQUIP_SUB_TYPE_1);
                }
                else if (itemElement.itemsubKind == 2)
                {
                    description += StringTable.GetStringTable(StringTable.TableData.EQUIP_SUB_TYPE_2);
                }
                else if (itemElement.itemsubKind == 3)
                {
                    description += StringTable.GetStringTable(StringTable.TableData.EQUIP_SUB_TYPE_3);
                }
                description += "";
                break;
            default:
                break;
        }

        // Weight is appended for every item, whatever its kind.
        description += string.Format("", StringTable.GetStringTable(StringTable.TableData.EQUIP_WEIGHT), itemElement.weight);

        // Stack size is shown only for items that stack beyond 1. The course bonus is added only
        // when the base stack is 99 or more.
        if (1 < itemElement.maxStack)
        {
            int stackCount = itemElement.maxStack;
            if (itemElement.maxStack >= 99)
            {
                stackCount += MyPageCourseInfo.GetBagItemStackAddValue(AccountInfo.inst.user_course_types);
            }

            // Example: a base of 99 with a course bonus of 50 gives 149, which exceeds maxStack
            // and takes the second branch. A bonus of 0 keeps 99 and takes the first branch. A
            // base of 20 never gets the bonus.
            if (stackCount <= itemElement.maxStack)
            {
                description += string.Format("", StringTable.GetStringTable(StringTable.TableData.MAX_STACK), stackCount);
            }
            else
            {
                description += string.Format("", StringTable.GetStringTable(StringTable.TableData.MAX_STACK), "" + stackCount.ToString());
            }
        }

        // The name from the released character wins. The type-release name is used only when the
        // released one is empty, so at most one unlock line is added.
        string unlockCharaName = CommonUtil.GetUnlockEquipLvItemCharaName(bag);
        string typeReleaseCharaName = CommonUtil.GetUnlockEquipLvItemCharaNameFromCharaNo(bag.type_release_character_no);
        if (unlockCharaName != string.Empty)
        {
            string releasedCharaNo = string.Format(StringTable.GetStringTable(StringTable.TableData.CHARA_NO_FORMAT), bag.released_character_no);
            string unlockCharaText = string.Format("", unlockCharaName, releasedCharaNo);
            // The released character line uses different closing text depending on whether the
            // item is fixed to its owner.
            if (!itemElement.fixing_owner_flg)
            {
                description += string.Format("", unlockCharaText, StringTable.GetStringTable(StringTable.TableData.UNLOCK_CHARA_EQUIP_TEXT));
            }
            else
            {
                description += string.Format("", unlockCharaText, StringTable.GetStringTable(StringTable.TableData.UNLOCK_CHARA_FIXED_OWNER_TEXT));
            }
        }
        else if (typeReleaseCharaName != string.Empty)
        {
            string typeReleaseCharaNo = string.Format(StringTable.GetStringTable(StringTable.TableData.CHARA_NO_FORMAT), bag.type_release_character_no);
            string typeReleaseCharaText = string.Format("", typeReleaseCharaName, typeReleaseCharaNo);
            description += string.Format("", typeReleaseCharaText, StringTable.GetStringTable(StringTable.TableData.UNLOCK_CHARA_TYPE_TEXT));
        }

        // The fixed-element effect line is added only when the item has a fixed-element entry, and
        // the element name comes from CommonUtil.
        ItemElementFixEquipElement fixEquipElement = itemElement.GetElementFixEquipElement();
        if (fixEquipElement != null)
        {
            description += string.Format("", StringTable.GetStringTable(StringTable.TableData.EQUIP_FIX_ELEMENT_EFFECT), CommonUtil.GetElementTypeName(fixEquipElement.GetElementType(), true));
        }

        return description;
    }

    /// <summary>
    /// Groups the description and parameter text of an equipment item with its upgrade count,
    /// attribute, slot capacity, slot count, slot contents and experience percentage.
    /// </summary>
    public struct EQItemDesc {
        public string desc;
        public string param;
        public int upg_cnt;
        public ElementType attribute;
        public string attName;
        public string attIconName;
        public int slotCap;
        public int slotCnt;
        public List<int> slotInfo;
        public int exp_per;
    }

    public partial struct ItemDescInfo
    {
        /// <summary>
        /// Holds everything needed to show one item: the texts, name, icon and frame names, rank,
        /// upgrade count, and the current and default attributes with the time left on the
        /// attribute.
        /// </summary>
        public string desc;
        public string param;
        public string name;
        public int upgradeCnt;
        public bool isEquip;
        public string iconPath;
        public string iconwakuName;
        public int itemRank;
        public ElementType attribute;
        public ElementType defaultAttribute;
        public TimeSpan attRemainTime;
        public string attName;
        public string attIconName;
        public int slotCap;
        public int slotCnt;
        public List<int> slotInfo;
        public int exp_per;
        /// <summary>
        /// Nullable, so an item with no count can be told apart from one whose count is zero.
        /// </summary>
        public byte? arosalCount;
        public byte raceType;
    }
}
