/*
 * Formats a quest's trigger item, computes quest progress percentages and picks finish items to
 * submit, working from quest definitions, accepted-quest counters, the inventory bag and equipment
 * info. GetQuestProgress branches on quest kind. World, guerrilla raid and world boss quests read
 * a ready-made percentage from the accept info. World multi and event collection quests sum item
 * totals from the accept info. All other quests add subdue, collect and, for the achieve kind,
 * achievement counts into shared ref counters that become one percentage. The finish-item methods
 * filter bag entries by item id and isFinishItemEnable, then return unique numbers, a surplus
 * check, or bag and garage candidate lists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/////////////////////////////////////////////////////////////////////////////////////////////////////
/// @file  QuestUtil.cs
/// @brief クエストユーティリティ  
/////////////////////////////////////////////////////////////////////////////////////////////////////
public sealed partial class QuestUtil : QuestUtilBase
{
    /////////////////////////////////////////////////////////////////////////////////////////////////
    /// @brief クエストトリガーアイテム文字列変換
    /// @param[in] _questElement    クエスト情報
    /// @return 取得結果
    /////////////////////////////////////////////////////////////////////////////////////////////////
    public static string ConvertQuestTrigItemString(QuestElement _questElement)
    {
        ItemElement item = null;
        // Stays empty when the quest is null, has no trigger item id, or the id is missing from
        // the global item data.
        string returnStr = "";
        if (_questElement != null)
        {
            // Ids of zero or below mean the quest has no trigger item, so the lookup is skipped.
            if (_questElement.trig_item_id > 0)
            {
                item = GlobalResources.GLOBAL_RESOURCES.itemData.find(_questElement.trig_item_id);

                if (item != null)
                {
                    // The quantity suffix is added only above one. An item named "A" with
                    // trig_item_num 3 gives "A×3", while a count of 1 or 0 gives just "A".
                    if (_questElement.trig_item_num > 1)
                    {
                        returnStr += string.Format("{0}×{1}", item.jpName, _questElement.trig_item_num);
                    }
                    else
                    {
                        returnStr += item.jpName;
                    }
                }
            }
        }

        return returnStr;
    }

    /***********************************************//**
     * @brief クエスト進行度取得
     * @param[in] _questElement         クエスト情報
     * @param[in] _acceptQuestInfo      受注クエスト情報
     * @param[in] _bag         ストレージ情報
     * @param[in] _eqinfo            装備情報
     * @return 取得結果
     **************************************************/
    public static int GetQuestProgress(
        QuestElement _questElement,
        QuestAcceptInfo? _acceptQuestInfo,
        InventoryListResponsePacket.Bag[] _bag,
        EquipListResponsePacket _eqinfo,
        int[] achieveList
        )
    {
        int progress = 0;

        // These two counters accumulate required and achieved totals. In the general path they are
        // passed by ref through every Get*Progress helper.
        int maxCnt = 0;
        int subdueCnt = 0;

        // 進行度が取得不可能な場合は元データを返却
        if (_questElement == null)
        {
            return progress;
        }

        // These kinds use progress already held in the accept info instead of counting targets.
        // Without accept info they report 0.
        if (_questElement.isWorldQuest ||
            _questElement.isGuerrillaRaidQuest ||
            _questElement.isWorldBossQuest)
        {
            if (_acceptQuestInfo.HasValue)
            {
                // A clear reservation overrides the stored counter with a full 100.
                if (_acceptQuestInfo.Value.clear_reserve)
                {
                    progress = 100;
                }
                else
                {
                    progress = _acceptQuestInfo.Value.graid_quest_progress;
                }
            }

            // The clamp keeps stored values outside 0..100 within the percentage range.
            return Mathf.Clamp(progress, 0, 100);
        }

        if (_questElement.isWorldMultiQuest ||
            _questElement.isEventColQuest)
        {
            // Each of the three item slots is paired with its accumulated world total. Without
            // accept info every count is 0, so progress is 0.
            QuestUtil.ProgressInfo[] targetItemArray = {
                new QuestUtil.ProgressInfo( _questElement.targetItem1, _acceptQuestInfo.HasValue ? _acceptQuestInfo.Value.world_item1_total_col : 0 ), 
                new QuestUtil.ProgressInfo( _questElement.targetItem2, _acceptQuestInfo.HasValue ? _acceptQuestInfo.Value.world_item2_total_col : 0 ), 
                new QuestUtil.ProgressInfo( _questElement.targetItem3, _acceptQuestInfo.HasValue ? _acceptQuestInfo.Value.world_item3_total_col : 0 ), 
            };

            foreach (var itemInfo in targetItemArray)
            {
                ItemElement item = GlobalResources.GLOBAL_RESOURCES.itemData.find(itemInfo.target.id);
                // Slots whose id is not in the item data, such as unused slots, add to neither
                // total.
                if (item == null)
                {
                    continue;
                }

                maxCnt += itemInfo.target.num;
                // Each slot's count is capped at its required number, so surplus in one slot
                // cannot make up for another. With targets 5 and 5 and counts 8 and 2, subdueCnt
                // is 5+2=7, maxCnt is 10 and progress is 70.
                subdueCnt += Mathf.Clamp(itemInfo.cnt, 0, itemInfo.target.num);
            }

            if (maxCnt > 0)
            {
                // The division is done in float and then floored, so 2 of 3 gives 66, not 67.
                progress = Mathf.FloorToInt( (float)subdueCnt / maxCnt * 100);
            }

            return Mathf.Clamp(progress, 0, 100);
        }

        // クエスト進行度を算出する
        GetSubdueProgress( _questElement, _acceptQuestInfo, ref subdueCnt, ref maxCnt );
        GetCollectProgress( _questElement, ref _bag, _eqinfo, ref subdueCnt, ref maxCnt);
        if (_questElement.isAchieveKind)
        {
            GetAchieveProgress( _questElement, ref achieveList, ref subdueCnt, ref maxCnt);
        }

        // With no resolvable targets nothing was counted. Returning 0 avoids a division by zero.
        if (maxCnt <= 0)
        {
            return 0;
        }

        progress = Mathf.FloorToInt( (float)subdueCnt / maxCnt * 100);

        return Mathf.Clamp(progress, 0, 100);
    }

    //////////////////////////////////////////////////////////////////////////////////////////
    /// @brief 討伐対象の進行度を取得する
    /// @param[in] targetQuestInto クエストの詳細情報
    /// @param[in] targetQuestAcceptInfo 受注したクエスト情報
    /// @param[out] subdueCnt 討伐対象の討伐済み数
    /// @param[out] maxCnt 討伐対象の最大対象数
    //////////////////////////////////////////////////////////////////////////////////////////
    private static void GetSubdueProgress(QuestElement targetQuestInto,
                                          QuestAcceptInfo? targetQuestAcceptInfo,
                                          ref int subdueCnt,
                                          ref int maxCnt)
    {
        // For the nullable accept info, the != null test is HasValue. Without it, every defeat
        // count is 0.
        var mobInfoArray = new QuestUtil.ProgressInfo[]{ new QuestUtil.ProgressInfo(targetQuestInto.targetMob1, targetQuestAcceptInfo != null ? targetQuestAcceptInfo.Value.mob1_defeat : 0 ),
                                                         new QuestUtil.ProgressInfo(targetQuestInto.targetMob2,targetQuestAcceptInfo != null ? targetQuestAcceptInfo.Value.mob2_defeat : 0),
                                                         new QuestUtil.ProgressInfo(targetQuestInto.targetMob3, targetQuestAcceptInfo != null ? targetQuestAcceptInfo.Value.mob3_defeat : 0)};

        foreach (var mobInfo in mobInfoArray)
        {
            Monster monster = GlobalResources.GLOBAL_RESOURCES.monsterData.GetElement(mobInfo.target.id);
            // Mob slots that are not in the monster data are skipped, as item slots are in the
            // other paths.
            if (monster == null)
            {
                continue;
            }

            maxCnt += mobInfo.target.num;
            // Defeats beyond the required number are clamped away, as in the item paths.
            subdueCnt += Mathf.Clamp(mobInfo.cnt, 0, mobInfo.target.num);
        }
    }
    
    /////////////////////////////////////////////////////////////////////////////////////
    /// @brief アイテム収集の進行度を取得する
    /// @param[in] targetQuestInto クエストの詳細情報
    /// @param[out] collectCnt 収集物の収集数
    /// @param[out] maxCnt 収集物の最大対象数
    /////////////////////////////////////////////////////////////////////////////////////
    private static void GetCollectProgress(QuestElement targetQuestInto, ref InventoryListResponsePacket.Bag[] bag, EquipListResponsePacket equipPacket, ref int collectCnt,ref int maxCnt)
    {
        // Held counts come from GetCollectItemCnt on the bag and equipment for each slot. The bag
        // is passed by ref but is not reassigned here.
        var itemInfoArray = new QuestUtil.ProgressInfo[]{ new QuestUtil.ProgressInfo(targetQuestInto.targetItem1,GetCollectItemCnt(targetQuestInto.targetItem1, bag, equipPacket)),
                                                          new QuestUtil.ProgressInfo(targetQuestInto.targetItem2,GetCollectItemCnt(targetQuestInto.targetItem2, bag, equipPacket)),
                                                          new QuestUtil.ProgressInfo(targetQuestInto.targetItem3,GetCollectItemCnt(targetQuestInto.targetItem3, bag, equipPacket))};


        foreach (var itemInfo in itemInfoArray)
        {
            ItemElement item = GlobalResources.GLOBAL_RESOURCES.itemData.find(itemInfo.target.id);
            if (item == null)
            {
                continue;
            }

            maxCnt += itemInfo.target.num;
            collectCnt += Mathf.Clamp(itemInfo.cnt, 0, itemInfo.target.num);
        }
    }

    /////////////////////////////////////////////////////////////////////////////////////
    /// @brief 成果クエストの進行度を取得する
    /// @param[in] targetQuest 達成に必要な成果データ
    /// @param[in] achieveList 現在の達成している成果データ
    /////////////////////////////////////////////////////////////////////////////////////
    public static int GetAchieveQuestProgress(QuestElement targetQuest,ref int[] achieveList)
    {
        // The counters start at zero, so only achievement targets count here. Unlike
        // GetQuestProgress, the result is not clamped.
        int cnt = 0, maxCnt = 0;
        GetAchieveProgress(targetQuest,ref achieveList,ref cnt,ref maxCnt);
        return maxCnt > 0 ? Mathf.FloorToInt((float)cnt / maxCnt * 100) : 0;
    }
    
    /////////////////////////////////////////////////////////////////////////////////////
    /// @brief 成果クエストの進行度を更新する
    /// @param[in] targetQuest クエストの目標情報
    /// @param[out] achieveList 現在の達成している成果データ
    /// @param[out] cnt 成果クエスに対して達成している数
    /// @param[out] maxCnt 成果クエストの最大数
    /////////////////////////////////////////////////////////////////////////////////////
    private static void GetAchieveProgress(QuestElement targetQuest, ref int[] achieveList, ref int cnt, ref int maxCnt)
    {
        // Non-zero targetMob ids are the required achievement ids, and 0 marks an empty slot. The
        // same id in two slots is required twice.
        List<int> achieveWork = new List<int>();
        if (targetQuest.targetMob1.id != 0)
        {
            achieveWork.Add(targetQuest.targetMob1.id);
        }
        if (targetQuest.targetMob2.id != 0)
        {
            achieveWork.Add(targetQuest.targetMob2.id);
        }
        if (targetQuest.targetMob3.id != 0)
        {
            achieveWork.Add(targetQuest.targetMob3.id);
        }

        // maxCnt grows by the number of non-empty slots. Slots 101, 0 and 205 with achieveList
        // {205, 7} give maxCnt 2 and cnt 1, which is 50 percent.
        maxCnt += achieveWork.Count;
        for (int workIndex = 0; workIndex < achieveWork.Count; workIndex++)
        {
            for (int idIndex = 0; idIndex < achieveList.Length; idIndex++)
            {
                // Every matching entry counts, so an id listed twice in achieveList adds two.
                if(achieveList[idIndex] == achieveWork[workIndex])
                {
                    cnt += 1;
                }
            }
        }
    }

    /////////////////////////////////////////////////////////////////////////////////////
    /// @brief 収集クエストのアイテムか判定する
    /// @param[in] _questElement クエストの参照
    /// @return 判定結果 
    /////////////////////////////////////////////////////////////////////////////////////
    public static bool IsCollectQuest(QuestElement _questElement)
    {
        bool returnVal = false;

        if (_questElement != null)
        {
            // A quest of the collect kind (items or equipment) counts as a collect quest. A null
            // quest gives false.
            returnVal = _questElement.isCollectKind;
        }

        return returnVal;
    }

    /////////////////////////////////////////////////////////////////////////////////////////////////////
    /// @brief 必要装備ID作成
    /// @param[in] _questElement    クエスト情報
    /// @param[in] _bag  インベントリ
    /// @return 取得結果
    /////////////////////////////////////////////////////////////////////////////////////////////////////
    public static long[] CreateFinishItemUniqueID(
        QuestElement _questElement,
        InventoryListResponsePacket.Bag[] _bag,
        EquipListResponsePacket _eqinfo
        )
    {
        // Holds one entry per target item slot, in slot order. A slot stays 0 when its item is
        // unknown or no bag entry qualifies.
        long[] id = new long[3];
        
        QuestTargetInfo[] targetInfo = new QuestTargetInfo[3] { _questElement.targetItem1, _questElement.targetItem2, _questElement.targetItem3 };
        
        Int32 idx = 0;
        foreach (QuestTargetInfo info in targetInfo)
        {
            ItemElement item = GlobalResources.GLOBAL_RESOURCES.itemData.find(info.id);
            if (item == null)
            {
                // idx still advances for a skipped slot, so later ids stay aligned with their
                // slots.
                idx++;
                continue;
            }

            // The first eligible bag entry in bag order is chosen for each slot.
            foreach( InventoryListResponsePacket.Bag _param in _bag ) {
                if ( _param.itemNo == info.id ) {
                    if ( isFinishItemEnable( _param, _eqinfo ) )
                    {
                        id[idx] = _param.itemUniqueNo;
                        // The break keeps the first match, so later eligible copies are never
                        // picked.
                        break;
                    }
                }
            }

            idx++;
        }

        return id;
    }

    /////////////////////////////////////////////////////////////////////////////////////////////////////
    /// @brief 複数提出かどうか
    /// @param[in] _questElement    クエスト情報
    /// @param[in] _bag  インベントリ
    /// @return 取得結果
    /////////////////////////////////////////////////////////////////////////////////////////////////////
    public static bool isFinishItemMultiSlot(
        QuestElement _questElement,
        InventoryListResponsePacket.Bag[] _bag,
        EquipListResponsePacket _eqinfo
        )
    {
        bool ret = false;

        QuestTargetInfo[] targetInfo = new QuestTargetInfo[3] { _questElement.targetItem1, _questElement.targetItem2, _questElement.targetItem3 };

        foreach (QuestTargetInfo info in targetInfo)
        {
            ItemElement item = GlobalResources.GLOBAL_RESOURCES.itemData.find(info.id);
            if (item == null)
            {
                continue;
            }

            // Counts eligible bag entries for this slot. Each matching entry counts as one.
            Int32 cnt = 0;

            foreach (InventoryListResponsePacket.Bag _param in _bag)
            {
                if (_param.itemNo == info.id)
                {
                    if (isFinishItemEnable(_param, _eqinfo))
                    {
                        cnt++;
                    }
                }
            }

            // The surplus over the required number decides the result. If 1 copy is needed and 2
            // entries qualify, the surplus is 1 and the result is true. Exactly the required
            // number gives 0, which is false.
            cnt -= info.num;

            if ( cnt > 0 )
            {
                ret = true;
                // One slot with surplus is enough, so the scan stops there.
                break;
            }
        }

        return ret;
    }
   
    /// <summary>
    /// 取得アイテムリスト
    /// </summary>
    /// <param name="_quest_item"></param>
    /// <param name="_bag"></param>
    /// <param name="_eqinfo"></param>
    /// <returns></returns>
    public static QuestUtilInfo.FinishItemMultiSlotInfo GetFinishItemMultiSlot(
        QuestTargetInfo _quest_item,
        InventoryListResponsePacket.Bag[] _bag,
        InventoryListResponsePacket.Bag[] _garage,
        EquipListResponsePacket _eqinfo)
    {
        QuestUtilInfo.FinishItemMultiSlotInfo ret = null;

        ItemElement item = GlobalResources.GLOBAL_RESOURCES.itemData.find(_quest_item.id);
        // An id missing from the item data gives null, so callers must handle a null result.
        if (item == null)
        {
            return ret;
        }

        // Eligible bag entries are collected in bag order. _bag is iterated without a null check,
        // so it must be non-null.
        List<InventoryListResponsePacket.Bag> enable_list = new List<InventoryListResponsePacket.Bag>();
        foreach (InventoryListResponsePacket.Bag _param in _bag)
        {
            if (_param.itemNo == _quest_item.id)
            {
                if (isFinishItemEnable(_param, _eqinfo))
                {
                    enable_list.Add(_param);
                }
            }
        }

        List<InventoryListResponsePacket.Bag> garage_list = new List<InventoryListResponsePacket.Bag>();
        // The garage is optional. A null garage leaves garage_list empty instead of failing.
        if( _garage != null ) {
            foreach (InventoryListResponsePacket.Bag _param in _garage)
            {
                if (_param.itemNo == _quest_item.id)
                {
                    // Garage entries are checked against the same equipment info as bag entries.
                    if (isFinishItemEnable(_param, _eqinfo))
                    {
                        garage_list.Add(_param);
                    }
                }
            }

        }

        // The target, its item data and both candidate lists are packed into the result, each list
        // in its source order.
        ret = new QuestUtilInfo.FinishItemMultiSlotInfo(_quest_item, item, enable_list, garage_list);

        return ret;
    }
}
