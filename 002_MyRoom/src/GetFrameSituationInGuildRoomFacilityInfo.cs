/*
 * Builds one FrameSituation per plot index from the guild room's facility records. Each plot is
 * matched to a record by farm kind and plot index, and the record's remaining seconds become an
 * absolute finish time. A plot with no matching record keeps only its id and an empty harvest
 * list.
 */
using System.Collections.Generic;
using System;

using GuildRoomField;

/// <summary>
/// Guild情報から各畑の状態を取得するクラス
/// </summary>
public class GetFrameSituationInGuildRoomFacilityInfo {
    // コンストラクタ
    public GetFrameSituationInGuildRoomFacilityInfo() { }

    /// <summary>
    /// GuildRoomの畑の状態を取得する
    /// </summary>
    /// <param name="infos">ギルドルームから取得した設備情報配列</param>
    /// <param name="section_count">畑の数</param>
    /// <param name="facility_id">施設ID</param>
    /// <param name="kind">畑の種別</param>
    /// <param name="info_get_time">情報取得日時</param>
    /// <returns>GuildRoomの畑の状態</returns>
    public GuildRoomField.FrameSituation[] GetSituations(
        GuildRoomFacilityInfo[] infos, int section_count, int facility_id, int kind, System.DateTime info_get_time
    ) {
        var list = new GuildRoomField.FrameSituation[section_count];

        // Plot indexes run from 0 to section_count-1. FindIndex returns the first matching record,
        // so any later duplicates for the same plot are ignored.
        for (var i = 0; i < section_count; i++) {
            // 畑の育種状態用の設備品情報があるか
            var seed_info_index = Array.FindIndex(infos, _info => _info.farm_kind == kind && _info.farm_index == i);

            GuildRoomField.FrameSituation new_situation = list[i] = new GuildRoomField.FrameSituation {
                id = i,
                harvest_items = new List<GuildRoomField.HarvestInfo>()
            };

            // 畑のシード情報取得
            if (seed_info_index >= 0) {
                var item_info = infos[seed_info_index];
                new_situation.seed_id = item_info.seed_item_id;

                // For the cultivation and mining kinds, the record's seed_item_id is overwritten
                // with a fixed seed ID from global resources.
                if ( kind == (int)GuildRoomMining.GuildRoomFarmKind.CULTIVATION ) {
                    new_situation.seed_id = GlobalResources.GLOBAL_RESOURCES.guildRoomSeedItemData.GetTreeSeedID();
                }

                if ( kind == (int)GuildRoomMining.GuildRoomFarmKind.MINING ) {
                    new_situation.seed_id = GlobalResources.GLOBAL_RESOURCES.guildRoomSeedItemData.GetMineSeedID();
                }

                new_situation.is_determine_item = item_info.harvest_flg;
                new_situation.bonus_value = item_info.bonus_value;
                // time_left counts seconds from info_get_time: with time_left 90 and info_get_time
                // 12:00:00, finish_time is 12:01:30.
                new_situation.finish_time = info_get_time + new System.TimeSpan( 0, 0, item_info.time_left );
            }
        }

        return list;
    }
}
