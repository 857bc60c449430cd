/*
 * Data shapes for PvP-style rooms and their results. PvpRoomMode names the kind of content a room
 * runs, from plain PvP through raids and rankings. PvpRoomInfo and PvpRoomDetailInfo share core
 * room fields such as rule, duration, wait time and map, and the detail struct adds team and
 * player arrays, finish state, and level, reincarnation and combat-power limits. Each
 * PvpRoomPalyerInfo embeds a PvpRoomPalyerInfoLeagueExtention holding league point results, and
 * PvpTotalRanking holds a single ranking row.
 */
using System.Net.Sockets;
using UnityEngine;
/// <summary>
/// Explicit values run from 0 to 13 with no gaps.
/// </summary>
public enum PvpRoomMode
{
    Pvp = 0,
    Mission = 1,
    EvolutionDungeon = 2,
    MapQuest = 3,
    Officialpvp = 4,
    WorldBossQuest = 5,
    Challenge = 6,
    TechnicalBattle = 7,
    UserRaid = 8,
    Sport = 9,
    League = 10,
    SPECIAL_DEFEAT_QUEST = 11,
    Defense = 12,
    TotalPointRanking = 13,
}
public struct PvpRoomInfo
{
    public long room_uid;
    public FieldVsRule rule;
    public int rule_option;
    public int duration_sec;
    public int display_no;
    public int waitTime_sec;
    public int maximum_join;
    public int map_no;
    public string comment;
    /// <summary>
    /// Only a flag here; the password string itself appears only in PvpRoomDetailInfo.
    /// </summary>
    public bool has_password;
    public int current_join;
    public int mission_no;
    public int rest_time_sec;
    public int team_amount;
    public int team_capacity;
    public bool inspection_ok;
    /// <summary>
    /// Uses PvRuleElement.TeamType, a different enum from the GameConstants.TeamType used by the
    /// team and player structs.
    /// </summary>
    public PvRuleElement.TeamType teamType;
    public bool find_ally;
    public string roomName;
    public int campaign_id;
}
public struct PvpTotalRanking
{
    public int character_no;
    public int job_no;
    public int level;
    public int pvp_point;
    public string name;
    public int rankingRank;
    public bool league_response;
    public int league_rank;
    public int league_RankingRank;
    public int sort_index;
}
/// <summary>
/// Values start at 1, so a default-initialised field holds 0, which matches no member.
/// </summary>
public enum PvpTotalRankingCorse
{
    Person = 1,
    Guild = 2,
    OPvP = 3,
    OPvPFinal = 4,
    OGvG = 5,
    OGvGFinal = 6,
    Feature = 7
}
/// <summary>
/// Implicit values run from None at 0 to GuildRoom at 5.
/// </summary>
public enum PvpRoomSerchOrganizeType
{
    None,
    Guild,
    Party,
    OfficialPvP,
    Tournament,
    GuildRoom
}
public struct PvpRoomTeamInfo
{
    public GameConstants.TeamType team_type;
    public int all_kill_count;
    public int all_dead_count;
    public int score;
    public int leader_character_no;
    public int guild_no;
    public int rankingScore;
}
public struct PvpRoomPalyerInfo
{
    public int character_no;
    public GameConstants.TeamType team_type;
    public int base_lv;
    public int feature_no;
    public string name;
    public int all_kill_count;
    public int all_dead_count;
    public int score;
    public int rankingScore;
    public PvpRoomPalyerInfoLeagueExtention leagueExtention;
}
public struct PvpRoomPalyerInfoLeagueExtention
{
    public int getBaseLP;
    public int getTotalLP;
    /// <summary>
    /// The two bonuses are floats, while the LP fields around them are ints.
    /// </summary>
    public float personNumBonus;
    public float chanceBonus;
    public int rankBonusLP;
    public int diffRankBonusLP;
    public bool rankUp;
    public bool rankDown;
}
public struct PvpRoomDetailInfo
{
    public long room_uid;
    public FieldVsRule rule;
    public int rule_option;
    public int duration_sec;
    public int display_no;
    public int waitTime_sec;
    public int maximum_join;
    public int map_no;
    public string comment;
    public string password;
    /// <summary>
    /// Both arrays are reference fields, so a default PvpRoomDetailInfo has them null until they
    /// are assigned.
    /// </summary>
    public PvpRoomTeamInfo[] teamInfoS;
    public PvpRoomPalyerInfo[] playerInfoS;
    public bool finished;
    public int winTeamIndex;
    public bool isMission;
    public int mission_no;
    public int mission_time_score;
    public int limit_lv_min;
    public int limit_lv_max;
    public int any_master_id;
    public bool inspection_ok;
    public PvpRoomMode roomMode;
    /// <summary>
    /// The same enum as teamType in PvpRoomInfo, but named TeamType here.
    /// </summary>
    public PvRuleElement.TeamType TeamType;
    public long team1_search_no;
    public long team2_search_no;
    public long search_no;
    public int floor_id;
    public int raid_id;
    /// <summary>
    /// Nullable, so an absent value stays distinct from field number 0.
    /// </summary>
    public int? provide_field_no;
    public int finished_time;
    public bool league_change_game;
    public bool league_leaving_game_set;
    public int limit_reincarnation_count_min;
    public int limit_reincarnation_count_max;
    public string roomName;
    public int combatPowerMin;
    public int combatPowerMax;
}
