/*
 * Builds the colour-tagged display text for quest conditions and rewards, and sends the player
 * back to a quest's accept point. Each condition builder walks the quest's three target slots,
 * looks each id up in the global monster, item or achievement tables, and appends a line only for
 * ids that resolve. Progress counts come from the accepted-quest record, from inventory and
 * equipment data, or are shown as fully met for a completed quest. Reward builders turn min/max
 * values into a single value or a range through RoutineCampaignUtil, and list items, coins and
 * tickets with their counts. Colouring throughout goes through Colorize, which emits NGUI
 * "[rrggbb]…[-]" tags.
 */
using UnityEngine;

public sealed partial class QuestUtil : QuestUtilBase{
    /// <summary>
    /// Builds the defeat-progress text for the three monster slots. When no accept info is passed,
    /// every count is 0, so a 10-kill target reads "0 / 10". Slot lines are appended one after
    /// another with no separator, and a slot whose monster id is not found adds nothing.
    /// </summary>
    private static string GetDefeatMobString(QuestElement _questElement, QuestAcceptInfo? _acceptQuestInfo){
        var _result = string.Empty;
        if (_questElement == null)
            return _result;

        // Each ProgressInfo pairs a slot's target (id and required num) with the count shown
        // against it, so the loop below formats every slot the same way.
        var _target = new[] {
            new ProgressInfo(_questElement.targetMob1,
                _acceptQuestInfo.HasValue ? _acceptQuestInfo.Value.mob1_defeat : 0),
            new ProgressInfo(_questElement.targetMob2,
                _acceptQuestInfo.HasValue ? _acceptQuestInfo.Value.mob2_defeat : 0),
            new ProgressInfo(_questElement.targetMob3,
                _acceptQuestInfo.HasValue ? _acceptQuestInfo.Value.mob3_defeat : 0)
        };
        var _index = 0;
        while (_index < _target.Length) {
            var _info = _target[_index];
            var _monster = GlobalResources.GLOBAL_RESOURCES.monsterData.FindById(_info.target.id);
            if (_monster != null)
                _result += "モンスター：" + _monster.monster_jname
                    + "　" + StringTable.GetString(StringTable.TableData.BUTTON_DEFEAT) + "：" + _info.cnt.ToString()
                    + " / " + _info.target.num.ToString();
            ++_index;
        }
        return _result;
    }

    /// <summary>
    /// Public entry point that forwards unchanged to GetCollectItemString.
    /// </summary>
    public static string GetCollectItemText(QuestElement _questElement, InventoryListResponsePacket.Bag[] _bag,
        EquipListResponsePacket _eqinfo){
        return GetCollectItemString(_questElement, _bag, _eqinfo);
    }

    /// <summary>
    /// Same slot walk as the defeat text, but over item targets. The count shown for each slot
    /// comes from GetCollectItemCnt given the bag and equipment lists, and the required amount
    /// comes from the target's num.
    /// </summary>
    private static string GetCollectItemString(QuestElement _questElement, InventoryListResponsePacket.Bag[] _bag,
        EquipListResponsePacket _eqinfo){
        var _result = string.Empty;
        if (_questElement == null)
            return _result;

        var _target = new[] {
            new ProgressInfo(_questElement.targetItem1,
                GetCollectItemCnt(_questElement.targetItem1, _bag, _eqinfo)),
            new ProgressInfo(_questElement.targetItem2,
                GetCollectItemCnt(_questElement.targetItem2, _bag, _eqinfo)),
            new ProgressInfo(_questElement.targetItem3,
                GetCollectItemCnt(_questElement.targetItem3, _bag, _eqinfo))
        };
        var _index = 0;
        while (_index < _target.Length) {
            var _info = _target[_index];
            var _item = GlobalResources.GLOBAL_RESOURCES.itemData.find(_info.target.id);
            if (_item != null)
                _result += "アイテム：" + _item.jpName
                    + "　" + StringTable.GetString(StringTable.TableData.QUEST_NUM) + "：" + _info.cnt.ToString()
                    + " / " + _info.target.num.ToString();
            ++_index;
        }
        return _result;
    }

    /// <summary>
    /// Reads the targetMob slots' ids as achievement ids, since achievement quests keep their
    /// targets in those slots. The 0 count is never shown; each found achievement only gets its
    /// name and the QUEST_COMPLETE text.
    /// </summary>
    private static string GetAchievementString(QuestElement _questElement){
        var _result = string.Empty;
        if (_questElement == null)
            return _result;

        var _target = new[] {
            new ProgressInfo(_questElement.targetMob1, 0),
            new ProgressInfo(_questElement.targetMob2, 0),
            new ProgressInfo(_questElement.targetMob3, 0)
        };
        var _index = 0;
        while (_index < _target.Length) {
            var _info = _target[_index];
            var _achivement = GlobalResources.GLOBAL_RESOURCES.achievementData.find(_info.target.id);
            if (_achivement != null)
                _result += string.Format("実績：{0}　{1}", _achivement.name,
                    StringTable.GetString(StringTable.TableData.QUEST_COMPLETE));
            ++_index;
        }
        return _result;
    }

    /// <summary>
    /// World-item progress uses the collected totals from the accept info, or 0 when there is none.
    /// </summary>
    private static string GetCollectWorldItemString(QuestElement _questElement, QuestAcceptInfo? _acceptQuestInfo){
        var _result = string.Empty;
        if (_questElement == null)
            return _result;

        var _target = new[] {
            new ProgressInfo(_questElement.targetItem1,
                _acceptQuestInfo.HasValue ? _acceptQuestInfo.Value.world_item1_total_col : 0),
            new ProgressInfo(_questElement.targetItem2,
                _acceptQuestInfo.HasValue ? _acceptQuestInfo.Value.world_item2_total_col : 0),
            new ProgressInfo(_questElement.targetItem3,
                _acceptQuestInfo.HasValue ? _acceptQuestInfo.Value.world_item3_total_col : 0)
        };
        var _index = 0;
        while (_index < _target.Length) {
            var _info = _target[_index];
            var _item = GlobalResources.GLOBAL_RESOURCES.itemData.find(_info.target.id);
            if (_item != null) {
                // The count is clamped into [0, num], so a total of 15 against a target of 10
                // shows "10 / 10", and a negative total shows 0.
                _result += "アイテム：" + _item.jpName
                    + "　" + StringTable.GetString(StringTable.TableData.QUEST_NUM) + "："
                    + Mathf.Clamp(_info.cnt, 0, _info.target.num).ToString()
                    + " / " + _info.target.num.ToString();
            }

            ++_index;
        }
        return _result;
    }

    /// <summary>
    /// Builds the condition text for a finished quest, showing every target as fully met.
    /// </summary>
    private static string GetQuestCompleteString(QuestElement _questElement){
        var _result = string.Empty;
        if (_questElement == null)
            return _result;

        // Monster and item slots are kept in two arrays because the non-achievement path lists all
        // monster lines first and then all item lines.
        var _target = new[] { _questElement.targetMob1, _questElement.targetMob2, _questElement.targetMob3 };
        var _items = new[] { _questElement.targetItem1, _questElement.targetItem2, _questElement.targetItem3 };
        var _index = 0;
        // For an achievement quest, only the achievement lines are returned and the monster and
        // item loops never run.
        if (_questElement.isAchieveKind) {
            while (_index < _target.Length) {
                var _info = _target[_index];
                var _achivement = GlobalResources.GLOBAL_RESOURCES.achievementData.find(_info.id);
                if (_achivement != null)
                    _result += string.Format("実績：{0}　{1}", _achivement.name,
                        StringTable.GetString(StringTable.TableData.QUEST_COMPLETE));
                ++_index;
            }
            return _result;
        }

        while (_index < _target.Length) {
            var _info = _target[_index];
            var _monster = GlobalResources.GLOBAL_RESOURCES.monsterData.FindById(_info.id);
            // Both sides of the fraction are the target num, so a 5-kill target reads "5/5".
            // Unlike the progress text, this line has no "モンスター：" prefix and no spaces around the
            // slash.
            if (_monster != null)
                _result += _monster.monster_jname +
                           "　" + StringTable.GetString(StringTable.TableData.BUTTON_DEFEAT) + "："
                           + _info.num.ToString()
                           + "/" + _info.num.ToString();
            ++_index;
        }
        // The index is reset so the item loop starts from slot 0 after the monster loop has run it
        // to 3.
        _index = 0;
        while (_index < _items.Length) {
            var _info = _items[_index];
            var _item = GlobalResources.GLOBAL_RESOURCES.itemData.find(_info.id);
            if (_item != null)
                _result += "アイテム：" + _item.jpName
                    + "　" + StringTable.GetString(StringTable.TableData.QUEST_NUM) + "："
                    + _info.num.ToString()
                    + " / " + _info.num.ToString();
            ++_index;
        }
        return _result;
    }

    /// <summary>
    /// Returns empty when both bounds are 0 or less. With equal bounds one value from GetEXPValue
    /// is shown; otherwise the range from the two-bound overload is followed by the NUMAPOINTSUYO
    /// and NUMANOTSUYO texts. For example, min 100 and max 100 takes the single-value branch.
    /// </summary>
    private static string GetRewardEXPString(int _min, int _max, RoutineCampaignElement element){
        var _result = string.Empty;
        if (_min > 0 || _max > 0) {
            // In the single-value branch the value is concatenated into the format string itself,
            // between the {0} label and the {1} suffix, rather than being passed as a format
            // argument.
            if (_min == _max)
                _result =
                    string.Format("{0}" + RoutineCampaignUtil.GetEXPValue(_min, element) + "{1}\n",
                        Colorize(StringTable.GetString(StringTable.TableData.DIVIDE_REWARD_EXP), "#1a9296"),
                        Colorize(StringTable.GetString(StringTable.TableData.NUMANOTSUYO), "#d51b26"));
            else
                _result = string.Format("{0}{1}{2}{3}\n",
                    Colorize(StringTable.GetString(StringTable.TableData.DIVIDE_REWARD_EXP), "#1a9296")
                    , RoutineCampaignUtil.GetEXPValue(_min, _max, element)
                    , Colorize(StringTable.GetString(StringTable.TableData.NUMAPOINTSUYO), "#d51b26")
                    , Colorize(StringTable.GetString(StringTable.TableData.NUMANOTSUYO), "#d51b26"));
        }

        return _result;
    }

    /// <summary>
    /// Same layout as the EXP line but for job exp. Its single-value form ends with a space before
    /// the newline and the range form does not.
    /// </summary>
    private static string GetRewardJEXPString(int _min, int _max, RoutineCampaignElement element){
        var _result = string.Empty;
        if (_min > 0 || _max > 0) {
            if (_min == _max)
                _result = string.Format("{0}" + RoutineCampaignUtil.GetJEXPValue(_min, element) + "{1} \n",
                    Colorize(StringTable.GetString(StringTable.TableData.DIVIDE_REWARD_JEXP), "#1a9296")
                    , Colorize(StringTable.GetString(StringTable.TableData.NUMANOTSUYO), "#d51b26"));
            else
                _result = string.Format("{0}{1}{2}{3}\n",
                    Colorize(StringTable.GetString(StringTable.TableData.DIVIDE_REWARD_JEXP), "#1a9296")
                    , RoutineCampaignUtil.GetJEXPValue(_min, _max, element)
                    , Colorize(StringTable.GetString(StringTable.TableData.NUMAPOINTSUYO), "#d51b26")
                    , Colorize(StringTable.GetString(StringTable.TableData.NUMANOTSUYO), "#d51b26"));
        }

        return _result;
    }

    /// <summary>
    /// Money follows the same min/max rule. Only the single-value branch calls GetMoneyValue with
    /// false as a third argument, and both forms end with a space before the newline.
    /// </summary>
    private static string GetRewardMoneyString(int _min, int _max, RoutineCampaignElement element){
        var _result = string.Empty;
        if (_min > 0 || _max > 0)
            if (_min == _max) {
                _result = string.Format("{0}" + RoutineCampaignUtil.GetMoneyValue(_min, element, false) + "{1} \n",
                    Colorize(StringTable.GetString(StringTable.TableData.DIVIDE_REWARD_ZENNY), "#1a9296")
                    , Colorize(StringTable.GetString(StringTable.TableData.NUMANOTSUYO), "#d51b26"));
            } else {
                _result = string.Format("{0}{1}{2}{3} \n",
                    Colorize(StringTable.GetString(StringTable.TableData.DIVIDE_REWARD_ZENNY), "#1a9296")
                    , RoutineCampaignUtil.GetMoneyValue(_min, _max, element)
                    , Colorize(StringTable.GetString(StringTable.TableData.NUMAPOINTSUYO), "#d51b26")
                    , Colorize(StringTable.GetString(StringTable.TableData.NUMANOTSUYO), "#d51b26"));
            }

        return _result;
    }

    /// <summary>
    /// Lists each reward item that resolves, one per line, with its name in crimson followed by the
    /// QUEST_NUM label and the count.
    /// </summary>
    private static string GetRewardItemString(QuestElement _questElement){
        var _result = string.Empty;
        if (_questElement == null)
            return _result;

        var _target = new[] { _questElement.rewardItem1, _questElement.rewardItem2, _questElement.rewardItem3 };
        var _index = 0;

        while (_index < _target.Length) {
            var _info = _target[_index];
            var _item = GlobalResources.GLOBAL_RESOURCES.itemData.find(_info.id);
            // A rate of 100 or more counts as a guaranteed drop and shows no percentage. Lower
            // rates put the rate in parentheses after the label, so rate 25 with num 2 gives
            // "[dc143c]name[-]<QUEST_NUM>(25%)2".
            if (_item != null)
                _result += _info.rate >= 100.0f
                    ? Colorize(_item.jpName,
                        "#dc143c", StringTable.GetString(StringTable.TableData.QUEST_NUM), _info.num) + "\n"
                    : Colorize(_item.jpName
                        , "#dc143c", string.Format("{0}({1}%)", StringTable.GetString(StringTable.TableData.QUEST_NUM),
                            _info.rate), _info.num) + "\n";
            ++_index;
        }
        return _result;
    }

    /// <summary>
    /// Prefixes the coin text with the DIVIDE_FIXED_REWARD_ heading only when a coin or ticket
    /// reward exists and at least one of exp, job exp or money is a range. IsFixedReward reads the
    /// quest without a null check, so this null guard has to stay ahead of it.
    /// </summary>
    private static string GetRewardCurrencyForDebug(QuestElement _questElement){
        var _result = string.Empty;
        if (_questElement == null)
            return _result;

        if (_questElement.rewardShopCoin > 0 || _questElement.rewardGachaTicket > 0)
            if (!IsFixedReward(_questElement))
                _result += StringTable.GetString(StringTable.TableData.DIVIDE_FIXED_REWARD_);

        _result += GetRewardCurrency(_questElement);

        return _result;
    }

    private static string GetRewardCurrency(QuestElement _questElement){
        var _result = string.Empty;
        if (_questElement == null)
            return _result;

        // The newline is inside the coloured part, so the coin count is printed after it: 30 coins
        // gives "[dc143c]<COIN>\n[-]30".
        if (_questElement.rewardShopCoin > 0)
            _result +=
                Colorize(StringTable.GetString(StringTable.TableData.COIN) + "\n",
                    "#dc143c", _questElement.rewardShopCoin);
        return _result;
    }

    /// <summary>
    /// Does the same as the coin variant, with the same heading rule, but appends the gacha-ticket
    /// text.
    /// </summary>
    private static string GetRewardGachaTicketForDebug(QuestElement _questElement){
        var _result = string.Empty;
        if (_questElement == null)
            return _result;

        if (_questElement.rewardShopCoin > 0 || _questElement.rewardGachaTicket > 0)
            if (!IsFixedReward(_questElement))
                _result += StringTable.GetString(StringTable.TableData.DIVIDE_FIXED_REWARD_);

        _result += GetRewardGachaTicket(_questElement);

        return _result;
    }

    private static string GetRewardGachaTicket(QuestElement _questElement){
        var _result = string.Empty;

        if (_questElement == null) return _result;
        // Uses the same layout as the coin line, so the ticket count also lands after the newline
        // inside the tag.
        if (_questElement.rewardGachaTicket > 0)
            _result +=
                Colorize(StringTable.GetString(StringTable.TableData.GATYAKEN) + "\n",
                    "#dc143c", _questElement.rewardGachaTicket);
        return _result;
    }

    /// <summary>
    /// Colorize appends "{0}\n", "{1}\n" and "{2}\n" uncoloured after each label. The joined string
    /// then serves as a format string, and string.Format fills in exp, job exp and money in that
    /// order.
    /// </summary>
    private static string GetWorldRewardNumString(WorldQuestTotalRewardInfo _reward){
        var _result = string.Empty;
        _result +=
            string.Format(
                Colorize(StringTable.GetString(StringTable.TableData.EXP), "#1a9296", "{0}\n") +
                Colorize(StringTable.GetString(StringTable.TableData.EXP_JOB), "#1a9296", "{1}\n") +
                Colorize(StringTable.GetString(StringTable.TableData.ZENNY), "#1a9296", "{2}\n"),
                _reward.exp, _reward.jexp, _reward.money);
        return _result;
    }

    private static string GetWorldRankingRewardString(WorldQuestRankingRewardInfo _reward){
        var _result = string.Empty;
        // Nothing is shown for a ranking reward whose item id does not resolve.
        var _item = GlobalResources.GLOBAL_RESOURCES.itemData.find(_reward.itemID);
        if (_item != null)
            _result += string.Format(
                Colorize(StringTable.GetString(StringTable.TableData.RANK), "#1a9296", "{0}\n") +
                Colorize("{1}", "#dc143c") +
                Colorize(StringTable.GetString(StringTable.TableData.NUM), "#1a9296", "{2}\n")
                , _reward.rank, _item.jpName, _reward.num);
        return _result;
    }

    /// <summary>
    /// Whether every exp, job exp and money reward is one value (min equal to max), so the reward
    /// list has no ranges to set the fixed rewards apart from.
    /// </summary>
    private static bool IsFixedReward(QuestElement _questElement){
        return _questElement.reward_min_exp == _questElement.reward_max_exp
            && _questElement.reward_min_jexp == _questElement.reward_max_jexp
            && _questElement.reward_min_money == _questElement.reward_max_money;
    }

    /// <summary>
    /// Wraps text in an NGUI colour tag ("#1a9296" becomes "[1a9296]text[-]"), then appends the
    /// remaining values uncoloured, e.g. a count after its coloured label.
    /// </summary>
    private static string Colorize(string _text, string _color, params object[] _after){
        return "[" + _color.TrimStart('#') + "]" + _text + "[-]" + string.Concat(_after);
    }

    //------------------------------------------
    // 保管してあるクエスト受注時の地点に戻る
    //------------------------------------------
    public static void QuestReportMapChange(NPCElement acceptNPCInfo){
        // Adding 180 reverses the NPC's facing, and the loop brings the angle back below 360. For
        // example, directionY 270 gives 450 and then 90.
        var _angle = acceptNPCInfo.directionY + 180.0f;
        while (_angle >= 360.0f) _angle -= 360.0f;

        var _offset = Vector3.forward * 2.0f;

        // Rotating the 2-unit forward offset by directionY places the point in the NPC's facing
        // direction. With directionY 90, (0,0,2) becomes (2,0,0).
        var _back_v = Quaternion.Euler(0, acceptNPCInfo.directionY, 0) * _offset;

        // Asks the field controller to move the player to that point on the NPC's field, facing
        // the reversed angle, so the player ends up 2 units from the NPC and turned toward it.
        GameCommandApi.RequestCommand("field_direct_controller", acceptNPCInfo.fieldNo,
            acceptNPCInfo.position.x + _back_v.x, acceptNPCInfo.position.y + _back_v.y,
            acceptNPCInfo.position.z + _back_v.z, _angle);
    }
}
