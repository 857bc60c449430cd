/*
 * Builds the text and display fields for one item's detail window. It takes the description
 * already in info and appends lines for restrictions, required level, jobs, gender, item kind,
 * weight, stack size, enhancement race, unlock or arousal state and slot buffs. It also fills the
 * name, icon, frame, rank, attribute and equip flags on info. The player's level, job and avatar
 * sex decide whether info.isEquip stays true. For kinds 2 and 3, the optional eq_desc supplies
 * extra text, parameters, upgrade count, attribute and slot data; every other kind keeps the empty
 * or zero defaults.
 */
using System.Collections.Generic;

public static partial class ItemDescription
{
    //------------------------------------
    //アイテムの詳細ウィンドウに表示するテキスト作成
    //------------------------------------
    public static void ItemStatusText(
        ItemElement item_ele,
        int pl_level,
        int pl_job,
        EQItemDesc? eq_desc,
        InventoryListResponsePacket.Bag bag,
        ref ItemDescInfo info,
        GetItemStatusResponse itemStatus
    )
    {

        // param, upg_cnt, attribute, attName and attIconName only change in the kind 2 or 3 branch
        // when eq_desc has a value; all other items pass these defaults into info.
        string param = string.Empty;
        int upg_cnt = 0;
        ElementType attribute = default(ElementType);
        string attName = string.Empty;
        string attIconName = string.Empty;
        string desc = info.desc;
        // Starts true and is cleared by any unmet requirement (level, job or gender); its final
        // value becomes info.isEquip.
        bool iconcheck = true;

        if (item_ele.isRestricted)
        {
            desc = string.Concat(desc, Module.gxm<string>(2893758638), StringTable.Get((StringTable.TableData)288), Module.gxm<string>(861405205));
        }

        if (item_ele.dualEquip)
        {
            desc = string.Concat(desc, StringTable.Get((StringTable.TableData)268), Module.gxp<string>(2698527721));
        }

        // 必要Lv
        if (item_ele.equipLv != 0)
        {
            // For example, equipLv 30 with pl_level 25 takes this branch and clears iconcheck,
            // while pl_level 30 takes the else branch. The two branches differ only in the fetched
            // strings around the level.
            if (pl_level < item_ele.equipLv)
            {
                //Level is not reached
                iconcheck = false;
                desc = string.Concat(desc, StringTable.Get((StringTable.TableData)233), Module.gxp<string>(881197676), item_ele.equipLv, Module.gxl<string>(3106879630));
            }
            else
            {
                desc = string.Concat(desc, StringTable.Get((StringTable.TableData)233), Module.gxl<string>(4193019828), item_ele.equipLv, Module.gxp<string>(4064885436));
            }
        }

        //対象職業
        string fix_job = string.Format(Module.gxp<string>(274765926), StringTable.Get((StringTable.TableData)232));
        // If no listed job ID resolves to a JobElement, this stays false and the job line is left
        // out of desc entirely.
        bool hasJob = false;
        // Stays true unless the player's job is found in the list, so an item with an empty or
        // unresolvable job list marks the player as unable to equip it.
        bool isJobUnmatched = true;
        int jobCount = 0;
        int req_job = pl_job;
        string job_format = StringTable.Get((StringTable.TableData)269);
        string separator = StringTable.Get((StringTable.TableData)9);

        List<int> alljob_list = item_ele.GetEquipJobID();

        // Each resolvable job adds its short name followed by the separator. Upper jobs are first
        // wrapped with job_format, so the list ends with one trailing separator.
        foreach (int tar_job in alljob_list)
        {
            JobElement ele = GlobalResources.GLOBAL_RESOURCES.jobData.FindByJobID(tar_job);
            if (ele == null) continue;

            if (GlobalResources.GLOBAL_RESOURCES.jobData.isUpperJob(tar_job))
            {
                fix_job = string.Concat(fix_job, string.Format(job_format, ele.shortname), separator);
            }
            else
            {
                fix_job = string.Concat(fix_job, ele.shortname, separator);
            }

            hasJob = true;
            jobCount++;
        }

        // Only the last single character is compared with separator, so the trailing separator is
        // removed only when separator is exactly one character long.
        if (fix_job.Length >= 1)
        {
            char last_char = fix_job[fix_job.Length - 1];
            if (last_char.ToString() == separator)
            {
                fix_job = fix_job.Remove((fix_job.Length) - 1);
            }
        }

        // The player's job is matched against the same equippable list that is shown above.
        List<int> can_jobs = alljob_list;

        JobElement jEle;

        // Job IDs that do not resolve are skipped and can never match. A match compares the
        // element's id with pl_job, and later entries cannot undo a match.
        foreach (int job_id in can_jobs)
        {
            jEle = GlobalResources.GLOBAL_RESOURCES.jobData.FindByJobID(job_id);
            if (jEle == null) continue;

            if (jEle.id == req_job)
            {
                isJobUnmatched = false;
            }
        }

        if (isJobUnmatched)
        {
            iconcheck = false;
        }

        // Appended after trimming, but fix_job reaches desc only when at least one job resolved.
        fix_job = string.Concat(fix_job, Module.gxn<string>(4258195577));

        if (hasJob)
        {
            desc = string.Concat(desc, fix_job);
        }

        int sex_no = NetManager.inst.mainPlayer.FieldPlayerCtrl.GetAvatar.sex_no;
        // gender 0 allows any avatar. Otherwise gender is one-based and sex_no zero-based, so
        // gender 1 matches sex_no 0 and gender 2 matches sex_no 1.
        if (item_ele.gender != 0 && sex_no != item_ele.gender - 1)
        {
            iconcheck = false;
        }

        // Only gender values 1 and 2 add a line, using table entries 235 and 236 respectively.
        int gender = item_ele.gender;
        if (gender == 1)
        {
            desc = string.Concat(desc, string.Format(Module.gxo<string>(3485554779), StringTable.Get((StringTable.TableData)234), StringTable.Get((StringTable.TableData)235)));
        }
        else if (gender == 2)
        {
            desc = string.Concat(desc, string.Format(Module.gxo<string>(3485554779), StringTable.Get((StringTable.TableData)234), StringTable.Get((StringTable.TableData)236)));
        }

        int item_kind = item_ele.itemKind;
        // Kinds other than 1 to 7 add no kind line; kinds 2 and 3 share the equipment handling.
        switch (item_kind)
        {
            case 1:
                desc = string.Concat(desc, string.Format(Module.gxp<string>(1639723060), StringTable.Get((StringTable.TableData)220), StringTable.Get((StringTable.TableData)225)));
                break;

            case 2:
            case 3:
                // Without eq_desc, the parameter text is built from item_ele alone, and info's
                // slot fields and exp_per keep whatever they held on entry.
                if (eq_desc.HasValue)
                {
                    //説明2以降
                    desc = string.Concat(desc, eq_desc.Value.desc);

                    param = eq_desc.Value.param;
                    upg_cnt = eq_desc.Value.upg_cnt;

                    attribute = eq_desc.Value.attribute;
                    attName = eq_desc.Value.attName;
                    attIconName = eq_desc.Value.attIconName;

                    info.slotInfo = eq_desc.Value.slotInfo;
                    info.slotCnt = eq_desc.Value.slotCnt;
                    // A master slot_cap of 0 forces slotCap to 0 whatever eq_desc reports.
                    info.slotCap = (item_ele.slot_cap == 0) ? 0 : eq_desc.Value.slotCap;
                    info.exp_per = eq_desc.Value.exp_per;
                }
                else
                {
                    //説明文
                    desc += CommonUtil.GetAllParamText(null, item_ele);
                }
                break;

            case 4:
                desc = string.Concat(desc, string.Format(Module.gxn<string>(1659450113), StringTable.Get((StringTable.TableData)220), StringTable.Get((StringTable.TableData)226)));
                break;

            case 5:
                desc = string.Concat(desc, string.Format(Module.gxm<string>(1329581569), StringTable.Get((StringTable.TableData)220), StringTable.Get((StringTable.TableData)227)));
                break;

            case 6:
                desc = string.Concat(desc, string.Format(Module.gxm<string>(2165166210), StringTable.Get((StringTable.TableData)220), StringTable.Get((StringTable.TableData)223)));
                // The weapon category is looked up by itemsubKind and its name is used directly.
                desc = string.Concat(desc, GlobalResources.GLOBAL_RESOURCES.weaponCategoryData.find(item_ele.itemsubKind).weaponCategoryName, Module.gxn<string>(4258195577));
                break;

            case 7:
                desc = string.Concat(desc, string.Format(Module.gxl<string>(2451000483), StringTable.Get((StringTable.TableData)220), StringTable.Get((StringTable.TableData)224)));

                // Sub-kinds 1, 2 and 3 map to table entries 228, 230 and 229; any other sub-kind
                // adds only the closing string.
                if (item_ele.itemsubKind == 1)
                {
                    desc = desc + StringTable.Get((StringTable.TableData)228);
                }
                else if (item_ele.itemsubKind == 2)
                {
                    desc = desc + StringTable.Get((StringTable.TableData)230);
                }
                else if (item_ele.itemsubKind == 3)
                {
                    desc = desc + StringTable.Get((StringTable.TableData)229);
                }

                desc = string.Concat(desc, Module.gxo<string>(913527427));
                break;
        }

        //重量
        desc = string.Concat(desc, string.Format(Module.gxn<string>(1659450113), StringTable.Get((StringTable.TableData)237), item_ele.weight));

        // The stack line is shown only for stackable items, that is when maxStack is greater than
        // 1.
        if (1 < item_ele.maxStack)
        {
            int max_stack = item_ele.maxStack;

            // The course bonus applies only from 99 upward. For example, maxStack 99 with a bonus
            // of 100 shows 199 with an extra prefix, while a bonus of 0 shows plain 99 through the
            // else branch.
            if (item_ele.maxStack >= 99)
            {
                max_stack += MyPageCourseInfo.GetBagItemStackAddValue(AccountInfo.inst.user_course_types);
            }

            if (max_stack > item_ele.maxStack)
            {
                desc = string.Concat(desc, string.Format(Module.gxm<string>(1329581569), StringTable.Get((StringTable.TableData)238), string.Concat(Module.gxn<string>(4025778459), max_stack.ToString())));
            }
            else
            {
                desc = string.Concat(desc, string.Format(Module.gxn<string>(1659450113), StringTable.Get((StringTable.TableData)238), max_stack));
            }
        }

        if (item_ele.isWeapon)
        {
            string wep_type_name = string.Empty;

            // An uneven_reduce of 1 leaves the type name empty; any other value is looked up in
            // wepTypeData and its name is used.
            if (bag.uneven_reduce != 1)
            {
                WeaponTypeElement wep_type = GlobalResources.GLOBAL_RESOURCES.wepTypeData.find(bag.uneven_reduce);
                wep_type_name = wep_type.name;
            }

            // upg_cnt is still 0 here unless eq_desc provided it, so weapons and plain equipment
            // without eq_desc show an upgrade count of 0.
            info.name = string.Format(Module.gxn<string>(502266743), item_ele.jpName, wep_type_name, upg_cnt);
        }
        else if (item_ele.isEquipItem && !IsCostume(item_ele) && !item_ele.isAccessory)
        {
            info.name = string.Format(Module.gxn<string>(2816633483), item_ele.jpName, upg_cnt);
        }
        else
        {
            info.name = string.Format(Module.gxm<string>(1066053442), item_ele.jpName);
        }

        // For enhanced items the race is looked up by monster_type cast to a byte. If no race is
        // found, neither raceType nor the race line is set.
        if (CommonUtil.GetItemTypeEnhanced(bag))
        {
            MonsterRaceElement race = GlobalResources.GLOBAL_RESOURCES.monsterRaceData.find((byte)bag.monster_type);

            if (race != null)
            {
                info.raceType = (byte)race.id;
                desc = string.Concat(new string[] { desc, StringTable.Get((StringTable.TableData)274), Module.gxn<string>(4002870675), race.name, Module.gxl<string>(636078490) });
            }
        }

        string unlock_name = CommonUtil.GetUnlockEquipLvItemCharaName(bag);
        string release_name = CommonUtil.GetUnlockEquipLvItemCharaNameFromCharaNo(bag.type_release_character_no);

        // Unlock information takes precedence; release information is shown only when no unlock
        // name was found.
        if (unlock_name != string.Empty)
        {
            string chara_no = string.Format(StringTable.Get((StringTable.TableData)295), bag.released_character_no);
            string unlock_text = string.Format(Module.gxp<string>(3661621614), unlock_name, chara_no);

            // Null when no status response was given, otherwise the response's arousal count,
            // including 0.
            info.arosalCount = (itemStatus != null) ? (byte?)itemStatus.arosal_count : null;

            if (itemStatus != null && itemStatus.arosal_count > 0)
            {
                // With arousal, the name is wrapped and the unlock text, arousal count and status
                // totals go into one combined line.
                info.name = string.Concat(Module.gxp<string>(2651926042), info.name, Module.gxp<string>(4097301031));

                StatusUpDefsElement total_up = new StatusUpDefsElement();
                ItemStatusInfo[] status_list = itemStatus.statusup_infoS;

                // Each status-up definition is added to the total as many times as its amount. For
                // example, amount 3 adds the same element three times.
                for (int no = 0; no < status_list.Length; no++)
                {
                    ItemStatusInfo info_data = status_list[no];
                    StatusUpDefsElement ele = GlobalResources.GLOBAL_RESOURCES.statusUpDefsData.findById(info_data.statusup_no);

                    for (int cnt = 0; cnt < info_data.amount; cnt++)
                    {
                        total_up.Add(ele);
                    }
                }

                string arosal_text = string.Format(StringTable.Get((StringTable.TableData)4388), itemStatus.arosal_count);

                // Walks the first seven StatusUpType values, starting from the enum default, and
                // lists only types whose accumulated total is positive.
                const int status_type_num = 7;
                string info_list = string.Empty;

                for (StatusUpDefsElement.StatusUpType up_type = default(StatusUpDefsElement.StatusUpType); (int)up_type < status_type_num; up_type++)
                {
                    int up_point = total_up.GetValue(up_type);

                    if (up_point > 0)
                    {
                        info_list = string.Concat(new object[] { info_list, StatusUpDefsElement.GetStateName(up_type), up_point, Module.gxo<string>(302946032) });
                    }
                }

                desc = string.Concat(desc, string.Format(Module.gxm<string>(2516298483), unlock_text, arosal_text, info_list));
            }
            else if (item_ele.fixing_owner_flg)
            {
                info.name = string.Concat(Module.gxm<string>(2548850491), info.name, Module.gxp<string>(4097301031));
                desc = string.Concat(desc, string.Format(Module.gxo<string>(4157678745), unlock_text, StringTable.Get((StringTable.TableData)1384)));
            }
            else
            {
                info.name = string.Concat(Module.gxl<string>(694910156), info.name, Module.gxl<string>(39446477));
                desc = string.Concat(desc, string.Format(Module.gxn<string>(112554698), unlock_text, StringTable.Get((StringTable.TableData)1373)));
            }
        }
        else if (release_name != string.Empty)
        {
            string chara_no = string.Format(StringTable.Get((StringTable.TableData)295), bag.type_release_character_no);
            string release_text = string.Format(Module.gxm<string>(142864655), release_name, chara_no);
            desc = string.Concat(desc, string.Format(Module.gxp<string>(3017397979), release_text, StringTable.Get((StringTable.TableData)4397)));
        }

        // Runs after the unlock handling, so for enhanced items this wrapper sits outside any
        // unlock or arousal wrapper already added to the name.
        if (CommonUtil.GetItemTypeEnhanced(bag))
        {
            info.name = string.Concat(Module.gxm<string>(2548850491), info.name, Module.gxl<string>(39446477));
        }

        //情報
        info.desc = desc;

        //レーダー
        info.param = param;
        info.upgradeCnt = upg_cnt;

        // False if any level, job or gender check above failed.
        info.isEquip = iconcheck;
        info.iconPath = item_ele.iconPath;

        //属性
        info.attName = attName;
        info.attIconName = attIconName;
        info.attribute = attribute;

        // A fixed-equip element supplies the default attribute. Otherwise it is derived from
        // attribute, which is still the default when eq_desc was absent.
        ItemElementFixEquipElement fix_equip = item_ele.GetElementFixEquipElement();
        if (fix_equip != null)
        {
            info.defaultAttribute = fix_equip.GetElementType();
        }
        else
        {
            info.defaultAttribute = CommonUtil.GetElementLevel1(attribute);
        }

        // Rare and event frames share one frame name; every other item uses the other name.
        if (item_ele.isRareFrame || item_ele.isEventFrame)
        {
            info.iconwakuName = Module.gxl<string>(3489367854);
        }
        else
        {
            info.iconwakuName = Module.gxm<string>(3715463649);
        }

        // Weapons and equipment that is neither a costume nor an accessory show itemLv; everything
        // else shows rank 0.
        if (item_ele.isWeapon)
        {
            info.itemRank = item_ele.itemLv;
        }
        else if (!item_ele.isEquipItem || IsCostume(item_ele) || item_ele.isAccessory)
        {
            info.itemRank = 0;
        }
        else
        {
            info.itemRank = item_ele.itemLv;
        }

        // Slot lines are appended to info.desc after it was assigned, so they always come last.
        // Slots holding 0 and slots whose buff is not found are skipped, and the display number is
        // one-based, so index 0 is shown as slot 1.
        for (int slot_no = 0; slot_no < info.slotInfo.Count; slot_no++)
        {
            int slot_item_id = info.slotInfo[slot_no];

            if (slot_item_id != 0)
            {
                ItemElement slot_item = GlobalResources.GLOBAL_RESOURCES.itemData.find(slot_item_id);
                SlotBuffElement slot_buff = GlobalResources.GLOBAL_RESOURCES.slotBuffData.find(slot_item.generalValue1);

                if (slot_buff != null)
                {
                    info.desc = string.Concat(info.desc, string.Format(Module.gxn<string>(3995813401), StringTable.Get((StringTable.TableData)266), slot_no + 1, string.Format(Module.gxl<string>(3254817196), slot_item.jpName, slot_buff.buff_info_text)));
                }
            }
        }
    }
}
