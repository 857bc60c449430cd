/*
 * Builds the display text for an inventory item and keeps a timed element line on a label up to
 * date. The public entry points take a bag entry or a full item record and split on item number
 * (below 5000 weapon, below 6000 armor) or on the item's weapon/armor flags. They fill a weapon or
 * clothing packet and pass it to the weapon or armor step, whose result comes back through a
 * lambda into eq_desc. CreateDescriptionImpl then assembles the text: the item's own description
 * or a special form, the status block, the element line, any element buff aimed at this item, and
 * the random-status text. It also stores a base snapshot in nowDesc and the trailing random text
 * in randamStatusText, which AttributeTimeUpdate reads on later calls, so the countdown always
 * reflects the last description built.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;


/// <summary>
/// アイテム説明文を作り出す処理
/// </summary>
public static partial class ItemDescription
{
    /// <summary>青文字</summary>
    private const string BLUE_COLOR = "[4CCCFF]";

    /// <summary>説明文</summary>
    private static string nowDesc;

    /// <summary>説明文</summary>
    public static string Desc
    {
        // Returns the snapshot stored by the last CreateDescriptionImpl call, taken before the
        // element line and random stats were added.
        get { return nowDesc; }
        // Replacing this changes the base text that AttributeTimeUpdate puts in front of the
        // element or timer line.
        set { nowDesc = value; }
    }

    /// <summary>比較用装備スロットのセット</summary>
    private static int m_compareEquipSite;

    /// <summary>比較用装備スロットのセット</summary>
    public static int CompareEquipSite
    {
        set { m_compareEquipSite = value; }
    }

    /// <summary>武器のタイプID</summary>
    public static readonly int WEP_TYPE_WEAK;

    /// <summary>ランダム付与のステータステキスト</summary>
    private static string randamStatusText;

    // -----------------------------------------------------
    /// <summary>
    /// 名前は時間更新だけと思ってたけど、UI切り替わるタイミングでも更新するみたい。
    /// </summary>
    public static void AttributeTimeUpdate(ref ItemDescInfo descInfo, ref float deltaTime, UILabel descLabel)
    {
        // Returns when no buff is active or it has already expired; after expiry the attribute is
        // reset to the default below, so every later call stops here and leaves the label as last
        // written. deltaTime is passed by ref, so the caller keeps the elapsed total between
        // frames.
        if (descInfo.attribute == descInfo.defaultAttribute)
        {
            return;
        }

        // Only element levels of 2 or more count down; a differing level-1 attribute leaves the
        // label untouched.
        if (!CheckAttUpgrade(descInfo.attribute))
        {
            return;
        }

        // Unscaled time keeps the countdown running even when Time.timeScale is 0.
        deltaTime = deltaTime + Time.unscaledDeltaTime;

        // Example: attRemainTime of 90 s and an accumulated 90.02 s gives a negative result, so
        // the element reverts to the default.
        if (descInfo.attRemainTime.TotalSeconds - deltaTime < 0)
        { // 強化期限が切れた時
            descInfo.attribute = descInfo.defaultAttribute;
            descInfo.attName = CommonUtil.GetElementTypeName(descInfo.defaultAttribute, true);

            // Clamping to the full duration makes the remaining time below exactly zero instead of
            // negative.
            deltaTime = (float)descInfo.attRemainTime.TotalSeconds;
        }

        // Example: 3725 s remaining minus 5 s elapsed gives 3720 s, written below unpadded as
        // 1:2:0.
        var remainTime = System.TimeSpan.FromSeconds(descInfo.attRemainTime.TotalSeconds - deltaTime);

        // Right after expiry the attribute equals the default, so the else branch writes the plain
        // element line once without a timer.
        if (descInfo.attribute != descInfo.defaultAttribute)
        {
            var timeText = string.Format("{0}{1}{2}{3}:{4}:{5}", StringTable.GetStringTable(StringTable.TableData.AttributeName), descInfo.attName, StringTable.GetStringTable(StringTable.TableData.RemainTime), remainTime.Hours, remainTime.Minutes, remainTime.Seconds);

            // randamStatusText is only non-empty when the description was built with the random
            // values not in front and an upgraded element, so those stats follow the timer.
            descLabel.text = Desc + timeText + randamStatusText;
        }
        else
        {
            var attWord = string.Format("{0}{1}", StringTable.GetStringTable(StringTable.TableData.AttributeName), descInfo.attName);

            descLabel.text = Desc + attWord + randamStatusText;
        }
    }

    /// <summary>
    /// 属性レベルを1下げる
    /// <para>※ ノーマル以下にならないように注意</para>
    /// </summary>
    /// <param name="eleType">属性</param>
    /// <returns>属性レベルが1下がった属性</returns>
    public static ElementType AttLvDown(ElementType eleType)
    {
        // Delegates directly; nothing here stops the level from going below normal.
        return CommonUtil.GetElementLevel1(eleType);
    }

    /// <summary>
    /// Lv２以上かどうか
    /// </summary>
    /// <param name="eleType">属性</param>
    public static bool CheckAttUpgrade(ElementType eleType)
    {
        var a = CommonUtil.GetElementLevel(eleType);

        // Levels 2 and up count as upgraded; level 1 or lower returns false.
        return a > 1;
    }

    // -----------------------------------------------------

    /// <summary>
    /// アイテム説明を作る
    /// </summary>
    public static IEnumerator SetDescription(System.Action<ItemDescInfo> dst, InventoryListResponsePacket.Bag bag)
    {
        // Stays null for item numbers of 6000 and above, which get no equipment part.
        System.Nullable<EQItemDesc> eq_desc = null;

        // Example: 4999 goes to the weapon path, 5000 to armor, 6000 to neither.
        if (bag.itemNo < 5000)
        {
            // 武器の場合

            SetWeaponDesc(x => eq_desc = x, bag);
        }
        else if (bag.itemNo < 6000)
        {
            // 防具の場合

            SetArmorDesc(x => eq_desc = x, bag);
        }

        // eq_desc is read only after the weapon or armor step has had its chance to store its
        // result through the lambda; neither auction nor equip-window mode applies here.
        yield return SetDescriptionImpl(dst, bag, eq_desc, false, false);
    }

    /// <summary>
    /// 武器の説明をセット
    /// </summary>
    private static void SetWeaponDesc(System.Action<EQItemDesc> dst, InventoryListResponsePacket.Bag itemInfo)
    {
        // Looks up the static item definition by item number in the global item table.
        var item = GlobalResources.GLOBAL_RESOURCES.itemData.find(itemInfo.itemNo);

        // The weapon info is a packet object, so wepInfoEx below is the same object as wipInfo.
        var wipInfo = GetWeaponInfo();
        // The unique number identifies this particular item instance, as opposed to the item
        // number.
        wipInfo.inUniqueNo = itemInfo.itemUniqueNo;

        wipInfo.slot_item_no = itemInfo.slot_item_no;
        wipInfo.weapon_type = itemInfo.weapon_type;
        // Exp comes straight from the bag entry.
        ItemtDesc_LvExp(wipInfo, itemInfo.exp);

        var wepInfoEx = wipInfo;
        // A missing arousal count is treated as 0.
        byte arousalCount = 0;
        if (itemInfo.arousal_count != null)
        {
            arousalCount = itemInfo.arousal_count.Value;
        }

        wepInfoEx.inUpgradeCount = itemInfo.upgrade_count;

        // Attack values are taken as they arrive in the bag rather than recomputed.
        wepInfoEx.inMinATK = itemInfo.min_atk;
        wepInfoEx.inMaxATK = itemInfo.max_atk;
        wepInfoEx.inMinMATK = itemInfo.min_magatk;
        wepInfoEx.inMaxMATK = itemInfo.max_magatk;
        wepInfoEx.adjusted_exp = itemInfo.adjusted_exp;
        wepInfoEx.element_no = itemInfo.element;

        wepInfoEx.slot_cnt = itemInfo.slot_cnt;
        wepInfoEx.slot_cap = itemInfo.slot_cap;

        // Like the armor path, this passes a fixed 0 for the uneven reduction.
        SetWeaponDescImpl(dst, wepInfoEx, item, 0, null, null, arousalCount);
    }

    /// <summary>
    /// 防具の説明をセット
    /// </summary>
    private static void SetArmorDesc(System.Action<EQItemDesc> dst, InventoryListResponsePacket.Bag itemInfo)
    {
        var item = GlobalResources.GLOBAL_RESOURCES.itemData.find(itemInfo.itemNo);
        // Starts from a clothing packet whose slot list is an empty array, not null.
        var armInfoEx = GetArmorInfo();

        armInfoEx.slot_item_no = itemInfo.slot_item_no;

        armInfoEx.inUniqueNo = itemInfo.itemUniqueNo;

        // 以降サーバーに合わせる
        armInfoEx.inUpgradeCount = itemInfo.upgrade_count;
        // Defence values come straight from the bag, as the comment above states for the fields
        // that follow.
        armInfoEx.inDEF = itemInfo.def;
        armInfoEx.inMDEF = itemInfo.magdef;

        armInfoEx.slot_cnt = itemInfo.slot_cnt;
        armInfoEx.slot_cap = itemInfo.slot_cap;

        // -------------------------
        // LvとExp
        // -------------------------
        ItemtDesc_LvExp(armInfoEx, itemInfo.exp);

        var armInfo = armInfoEx;

        armInfo.adjusted_exp = itemInfo.adjusted_exp;
        armInfo.element_no = itemInfo.element;

        // A null arousal count becomes 0, matching the weapon path.
        byte arousalCount = 0;
        if (itemInfo.arousal_count != null)
        {
            arousalCount = itemInfo.arousal_count.Value;
        }
        // Passes 0 for the uneven reduction and nulls for the two optional arguments.
        SetArmorDescImpl(dst, armInfo, item, 0, null, null, arousalCount);
    }

    // -----------------------------------------------------

    public static IEnumerator SetDescription(
        InventoryListResponsePacket.Bag bag,
        int compareItemNo,
        System.Action<ItemDescInfo> dst,
        bool isAuctionItem = false,
        bool isEquipWindow = false,
        bool isShopBuyWindow = false
    )
    {
        // Unlike the two-argument overload, this one rebuilds a FullItemInfo from the bag and
        // recomputes attack and defence instead of using the bag's stored values.
        System.Nullable<EQItemDesc> eq_desc = null;

        if (bag.itemNo < 5000)
        {
            // 武器の場合

            var itemInfo = new FullItemInfo(bag);

            var item = GlobalResources.GLOBAL_RESOURCES.itemData.find(itemInfo.item_no);

            var wipInfo = GetWeaponInfo();
            wipInfo.inUniqueNo = itemInfo.item_uid;

            // Cloning gives the packet its own array, so changes on one side do not show on the
            // other.
            wipInfo.slot_item_no = (int[])itemInfo.extend_item_noS.Clone(); // -1 or item no
            ItemtDesc_LvExp(wipInfo, itemInfo.build_exp);
            // The four attack values are written straight into the packet through out parameters.
            CommonUtil.BattleCalcWeaponPower(out wipInfo.inMinATK, out wipInfo.inMaxATK, out wipInfo.inMinMATK, out wipInfo.inMaxMATK, item, itemInfo);

            var wepInfoEx = wipInfo;

            wepInfoEx.inUpgradeCount = itemInfo.build_lv;

            // Here adjusted_exp is the build exp, the same value passed to ItemtDesc_LvExp,
            // whereas the bag-based path uses the bag's adjusted_exp.
            wepInfoEx.adjusted_exp = itemInfo.build_exp;
            wepInfoEx.element_no = itemInfo.element_item_no;

            wepInfoEx.slot_cnt = itemInfo.slot_amount;
            wepInfoEx.slot_cap = itemInfo.slot_capcity;

            byte arousalCount = 0;
            if (itemInfo.arousal_count != null)
            {
                arousalCount = itemInfo.arousal_count.Value;
            }
            // This path passes the item's real uneven reduction instead of 0.
            SetWeaponDescImpl(x => eq_desc = x, wepInfoEx, item, itemInfo.uneven_reduce, null, null, arousalCount);
        }
        else if (bag.itemNo < 6000)
        {
            // 防具の場合

            var itemInfo = new FullItemInfo(bag);

            var item = GlobalResources.GLOBAL_RESOURCES.itemData.find(itemInfo.item_no);

            var armInfoEx = GetArmorInfo();

            // Cloned for the same reason as the weapon slot array.
            armInfoEx.slot_item_no = (int[])itemInfo.extend_item_noS.Clone();

            armInfoEx.inUniqueNo = itemInfo.item_uid;

            // 以降ChrStatResponsePacketに合わせる
            armInfoEx.inUpgradeCount = itemInfo.build_lv;

            armInfoEx.slot_cnt = itemInfo.slot_amount;
            armInfoEx.slot_cap = itemInfo.slot_capcity;

            // Defence and magic defence are computed from the item definition and the full item
            // info.
            CommonUtil.BattleCalcArmorPower(out armInfoEx.inDEF, out armInfoEx.inMDEF, item, itemInfo);

            // -------------------------
            // LvとExp
            // -------------------------
            ItemtDesc_LvExp(armInfoEx, itemInfo.build_exp);

            var armInfo = armInfoEx;
            armInfo.adjusted_exp = itemInfo.build_exp;
            armInfo.element_no = itemInfo.element_item_no;

            byte arousalCount = 0;
            if (itemInfo.arousal_count != null)
            {
                arousalCount = itemInfo.arousal_count.Value;
            }
            SetArmorDescImpl(x => eq_desc = x, armInfo, item, itemInfo.uneven_reduce, null, null, arousalCount);
        }

        // Forwards the auction and equip-window flags; compareItemNo and isShopBuyWindow are not
        // passed on.
        yield return SetDescriptionImpl(dst, bag, eq_desc, isAuctionItem, isEquipWindow);
    }

    // -------------------------------------------
    // εｖな人
    // -------------------------------------------
    /// <summary>
    /// εｖな人
    /// </summary>
    public static ItemDescInfo CreateDescription(
            FullItemInfo item_info,
            ChrStatResponsePacket chrStatPacket,
            GetItemStatusInfoListResponse itemStatusList,
            bool isFrontRandomValue)
    {
        // Decides weapon or armor by the definition's flags rather than by item-number ranges.
        var item = GlobalResources.GLOBAL_RESOURCES.itemData.find(item_info.item_no);

        // base.

        System.Nullable<EQItemDesc> eq_desc = null;

        if (item.isWeapon)
        {
            var wepinfo = GetWeaponInfo();
            wepinfo.inUniqueNo = item_info.item_uid;

            wepinfo.inUpgradeCount = item_info.build_lv;
            ItemtDesc_LvExp(wepinfo, item_info.build_exp);
            CommonUtil.BattleCalcWeaponPower(out wepinfo.inMinATK, out wepinfo.inMaxATK, out wepinfo.inMinMATK, out wepinfo.inMaxMATK, item, item_info);

            // With no slots, slot_cnt and slot_cap keep their defaults and slot_item_no stays the
            // empty array from GetWeaponInfo.
            if (item_info.slot_amount > 0)
            {
                wepinfo.slot_cnt = item_info.slot_amount;
                wepinfo.slot_cap = item_info.slot_capcity;
                wepinfo.slot_item_no = (int[])item_info.extend_item_noS.Clone(); // -1 or item no
            }

            var wepinfoEx = wepinfo;

            wepinfoEx.adjusted_exp = item_info.build_exp;
            wepinfoEx.element_no = item_info.element_item_no;

            // The null-coalescing form is equivalent to the explicit null check used in the bag
            // paths.
            SetWeaponDescImpl(x => eq_desc = x, wepinfoEx, item, item_info.uneven_reduce, null, null, item_info.arousal_count ?? 0);
        }
        else if (item.isArmor)
        {
            var arminfo = GetArmorInfo();
            arminfo.inUniqueNo = item_info.item_uid;

            // 以降ChrStatResponsePacketに合わせる
            arminfo.inUpgradeCount = item_info.build_lv;

            // -------------------------
            // LvとExp
            // -------------------------
            ItemtDesc_LvExp(arminfo, item_info.build_exp);

            CommonUtil.BattleCalcArmorPower(out arminfo.inDEF, out arminfo.inMDEF, item, item_info);

            var arminfoEx = arminfo;

            arminfoEx.adjusted_exp = item_info.build_exp;
            arminfoEx.element_no = item_info.element_item_no;

            if (item_info.slot_amount > 0)
            {
                arminfoEx.slot_cnt = item_info.slot_amount;
                arminfoEx.slot_cap = item_info.slot_capcity;
                arminfoEx.slot_item_no = (int[])item_info.extend_item_noS.Clone();
            }

            SetArmorDescImpl(x => eq_desc = x, arminfoEx, item, item_info.uneven_reduce, null, null, item_info.arousal_count ?? 0);
        }

        // The status response is built locally from the item record rather than fetched.
        var status = new GetItemStatusResponse();
        status.arosal_count = item_info.arousal_count ?? 0;
        status.item_uid = item_info.item_uid;
        status.owner_player_no = item_info.released_character_no;
        // Keeps only status-up entries numbered 5 to 8 inclusive; example: numbers 4, 5, 8 and 9
        // leave 5 and 8.
        status.statusup_infoS = System.Array.FindAll(itemStatusList.infoS, p => p.statusup_no >= 5 && p.statusup_no <= 8);

        int registItemNo = 0;
        // With an empty buff array the buff loop in CreateDescriptionImpl adds no timed element;
        // registItemNo 0 matters only when this item is the copy paper.
        BuffExInfo[] buffInfos = new BuffExInfo[0];

        // Converts to the bag shape that CreateDescriptionImpl reads.
        var bag = item_info.ToBagItem();
        // Unlike SetDescriptionImpl, the caller chooses where the random values go.
        var ret = CreateDescriptionImpl(bag,
            eq_desc,
            false,
            false,
            chrStatPacket,
            status,
            buffInfos, registItemNo, isFrontRandomValue);


        return ret;
    }

    // -------------------------------------------

    /// <summary>
    /// アイテム説明を作る
    /// </summary>
    public static void SetDescriptionImpl(
        System.Action<ItemDescInfo> dst,
        InventoryListResponsePacket.Bag bag,
        System.Nullable<EQItemDesc> eq_desc,
        bool isAuctionItem,
        bool isEquipWindow,
        ChrStatResponsePacket chrStatPacket,
        GetItemStatusInfoListResponse itemStatusList,
        int registItemNo,
        BuffExInfo[] buffInfos
        )
    {
        // ステータス上昇部分.
        var itemStatus = new GetItemStatusResponse();
        itemStatus.item_uid = bag.itemUniqueNo;
        itemStatus.owner_player_no = bag.released_character_no;
        // Same 5-to-8 status-up filter as in CreateDescription.
        itemStatus.statusup_infoS = System.Array.FindAll(itemStatusList.infoS, p => p.statusup_no >= 5 && p.statusup_no <= 8);

        // ランダム値の描画.
        itemStatus.arosal_count = bag.arousal_count ?? 0;

        // Always passes true, so random stats go in front and randamStatusText ends up empty.
        var ret = CreateDescriptionImpl(bag,
            eq_desc,
            isAuctionItem,
            isEquipWindow,
            chrStatPacket,
            itemStatus,
            buffInfos, registItemNo, true);
        // The callback runs once, synchronously, with the finished info.
        dst(ret);
    }

    /// <summary>
    /// <para>アイテム説明を作る</para>
    /// <para>isFrontRandomValue: 一番表面にランダム値部分を表示する</para>
    /// </summary>
    private static ItemDescInfo CreateDescriptionImpl
    (InventoryListResponsePacket.Bag bag, EQItemDesc? eq_desc, bool isAuctionItem, bool isEquipWindow, ChrStatResponsePacket chrStatPacket, GetItemStatusResponse itemStatus, BuffExInfo[] buffInfos, int registItemNo, bool isFrontRandomValue = true)
    {
        var descInfo = new ItemDescInfo();
        descInfo.Init();

        var item = GlobalResources.GLOBAL_RESOURCES.itemData.find(bag.itemNo);

        // info
        string desc = string.Empty;

        // If the constant is absent, 0 is used, which matches only a bag whose itemNo is 0.
        int copyPaperItemNo = GlobalResources.GLOBAL_RESOURCES.constData.GetIntValueTry(GameConstants.COLLECT_BOOK_COPY_PAPER_ITEM_ID) ?? 0;
        if (copyPaperItemNo == bag.itemNo)
        {
            // 登録されているアイテム
            var registItem = GlobalResources.GLOBAL_RESOURCES.itemData.find(registItemNo);
            // If the registered item is not found, desc stays empty, without even the copy paper's
            // own text.
            if (registItem != null)
            {
                string lvText;
                // Only non-accessory weapons and armor get a level suffix; example: a registered
                // level-30 armor gives " Lv30".
                if ((registItem.isWeapon || registItem.isArmor) && !registItem.isAccessory)
                {
                    lvText = string.Format(" Lv{0}", registItem.itemLv);
                }
                else
                {
                    lvText = string.Empty;
                }

                desc = CombineDesc(desc, "\n" + (GetItemDescText(item) + ("\n" + registItem.jpName + lvText + string.Empty)));
            }
        }
        else if (item.isTimeLimited)
        {
            // 有効期限
            int? limitSeconds = GlobalResources.GLOBAL_RESOURCES.constData.GetIntValueTry("ITEM_LIMIT_SECONDS");
            // 2592000 seconds is the 30-day fallback.
            if (!limitSeconds.HasValue)
            {
                // 30日
                limitSeconds = 2592000;
            }
            // Rounds up to whole days; example: 90000 s is about 1.04 days, shown as 2.
            int limitDays = Mathf.CeilToInt(limitSeconds.Value / 60f / 60f / 24f);

            // Unlike the other branches, this text starts without a leading newline.
            var sb = new StringBuilder();
            sb.Append(GetItemDescText(item));
            sb.Append("\n");
            sb.AppendFormat(StringTable.GetStringTable(StringTable.TableData.LimitDays), limitDays);
            desc = sb.ToString();
        }
        else
        {
            // Even with an empty item description, "\n" is still appended because the added part
            // is not empty.
            desc = CombineDesc(desc, "\n" + GetItemDescText(item));
        }

        descInfo.desc = desc;

        // descInfo is passed by ref, so changes made by ItemStatusText, including the attribute
        // and attName read below, remain in it.
        ItemStatusText(item, chrStatPacket.inBaseLv, chrStatPacket.inJobNo, eq_desc, bag, ref descInfo,
            itemStatus);

        // Snapshot taken before the element line and random stats, so AttributeTimeUpdate can
        // rebuild the label without repeating the element line.
        nowDesc = descInfo.desc;

        // -------------------------------
        if (item.isWeapon || (item.isArmor && !item.isAccessory && !IsCostume(item)))
        {
            if (descInfo.attribute != ElementType.None)
            {
                // Written with the name set by ItemStatusText; a buff matched below changes the
                // name afterwards, and that change reaches the label through AttributeTimeUpdate.
                descInfo.desc = CombineDesc(descInfo.desc, string.Format("{0}{1}", StringTable.GetStringTable(StringTable.TableData.AttributeName), descInfo.attName));

                foreach (var buffInfo in buffInfos)
                {
                    // Buffs without a target item are not equipment buffs.
                    if (!buffInfo.target_item_uid.HasValue)
                    {
                        continue;
                    }

                    // 装備品バフ
                    if (buffInfo.target_item_uid.Value != bag.itemUniqueNo)
                    {
                        // Buffs aimed at another item instance are skipped.
                        continue;
                    }

                    var attribute = CommonUtil.GetElemntTypeByBuffID(buffInfo.id);
                    // Only element buffs of level 2 or more are applied; if several match, the
                    // last one wins.
                    if (!CheckAttUpgrade(attribute))
                    {
                        continue;
                    }

                    // 属性攻撃バフ
                    descInfo.attribute = attribute;
                    descInfo.attName = CommonUtil.GetElementTypeName(attribute, true);

                    int remainSeconds = buffInfo.time_end - buffInfo.time_use;
                    int absRemainSeconds = buffInfo.time_abs_end - buffInfo.time_abs_use;
                    // Uses the shorter of the two durations; example: 600 s versus an absolute 300
                    // s gives 300 s.
                    if (remainSeconds >= absRemainSeconds)
                    {
                        remainSeconds = absRemainSeconds;
                    }
                    descInfo.attRemainTime = System.TimeSpan.FromSeconds(remainSeconds);
                }
            }
        }

        // -------------------------------
        randamStatusText = string.Empty;
        // randamStatusText was just cleared, so a previous item's text never carries over; items
        // with unique number 0 get no random stats.
        if (bag.itemUniqueNo != 0)
        {
            if (isFrontRandomValue)
            {
                string randamDesc = SetRandomStatusDesc(bag.additional_status_array);
                if (!string.IsNullOrEmpty(randamDesc))
                {
                    // Placed before everything else, and only when there is something to show.
                    descInfo.desc = randamDesc + "\n" + descInfo.desc;
                }
            }
            else if (CheckAttUpgrade(descInfo.attribute))
            {
                // 属性の残り時間表示で後ろに付けるため、説明文には含めない
                randamStatusText = SetRandomStatusDesc(bag.additional_status_array);
            }
            else
            {
                // Otherwise the random text goes at the end; CombineDesc skips it when empty.
                descInfo.desc = CombineDesc(descInfo.desc, SetRandomStatusDesc(bag.additional_status_array));
            }
        }

        return descInfo;
    }

    // -----------------------------------------------------

    /// <summary>
    /// An empty weapon packet, filled in by the caller from the bag or full item info.
    /// </summary>
    private static ItemInfoWeaponResponsePacket GetWeaponInfo()
    {
        var info = new ItemInfoWeaponResponsePacket();
        // Starting with an empty array means the slot list is not null even when no slots are
        // copied.
        info.slot_item_no = new int[0];
        return info;
    }

    /// <summary>
    /// An empty clothing packet, filled in by the caller from the bag or full item info.
    /// </summary>
    private static ItemInfoClothingResponsePacket GetArmorInfo()
    {
        var info = new ItemInfoClothingResponsePacket();
        info.slot_item_no = new int[0];
        return info;
    }

    /// <summary>
    /// Sets the build exp that the level progress is computed from.
    /// </summary>
    private static void ItemtDesc_LvExp(ItemInfoWeaponResponsePacket info, int exp)
    {
        // Both overloads do the same thing for the two packet types.
        info.Exp = exp;
    }

    private static void ItemtDesc_LvExp(ItemInfoClothingResponsePacket info, int exp)
    {
        info.Exp = exp;
    }

    /// <summary>
    /// Appends a part to the description; a null or empty part leaves it unchanged.
    /// </summary>
    private static string CombineDesc(string desc, string add)
    {
        // Example: CombineDesc("a", null) and CombineDesc("a", "") both return "a".
        if (string.IsNullOrEmpty(add))
        {
            return desc;
        }
        return desc + add;
    }

    /// <summary>
    /// The item's own description text from the item table.
    /// </summary>
    private static string GetItemDescText(ItemElement item)
    {
        // A missing description becomes an empty string for the callers that concatenate it.
        return item.jpDescription ?? string.Empty;
    }

    /// <summary>
    /// Costume (avatar) items show no element line and no level.
    /// </summary>
    private static bool IsCostume(ItemElement item)
    {
        // Costume status is read from the definition's isAvatar flag.
        return item.isAvatar;
    }
}
