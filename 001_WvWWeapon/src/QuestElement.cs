/*
 * Holds one quest row as public fields that QuestData.create fills in its read order, plus enums
 * for the kind and category codes and two derived checks. The fields start with defaults that
 * match what an unloaded or unparsed row should mean. Date bounds are open (MinValue or MaxValue),
 * feature_nos is empty, and the target, ranking-reward and reward-total holders are allocated up
 * front so create can write into them directly.
 */
using System;

/// <summary>
/// One row of QuestData: a quest, its targets (monsters to defeat, items to collect), who gives
/// it, its rewards and when it can be taken.
/// </summary>
public class QuestElement
{
	/// <summary>
	/// What a quest asks for, as the quest table stores it.
	/// </summary>
	public enum QUEST_KIND
	{
		/// <summary>
		/// quest_kind is stored as a plain int that matches these explicit codes; for example, 10
		/// casts to SPECIAL_DEFEAT.
		/// </summary>
		NONE = 0,
		DEFEAT = 1,
		COLLECT = 2,
		COMPOUND = 3,
		COUNT = 4,
		ACHIEVE = 5,
		BOSS = 6,
		ASSAULT = 7,
		ASSAULT_BOSS = 8,
		SPECIAL_ASSAULT = 9,
		SPECIAL_DEFEAT = 10,
		ISLAND_INVASION = 11,
		EVENT = 12,
		BANNER = 13,
		GUIDELINE = 14,
	}

	/// <summary>
	/// The quest's category (category).
	/// </summary>
	public enum QUEST_CATEGORY_TYPE
	{
		/// <summary>
		/// The members after NONE take implicit values counting up: MAIN is 1 and WEEKLY is 9,
		/// matching the int in category.
		/// </summary>
		NONE = 0,
		MAIN,
		SIDE,
		STORY,
		SUB_STORY,
		THEME,
		EVENT,
		FREE,
		DAILY,
		WEEKLY,
	}

	public string genre;
	public string recommend_Level;

	/// <summary>
	/// Whether a job may take the quest: every job when no job is listed.
	/// </summary>
	public bool checkFeature(int jobNo)
	{
		// Example: with feature_nos {3, 5}, job 5 gives IndexOf 1 and passes, while job 4 gives -1
		// and fails. The cast to byte keeps only the low eight bits, so job 261 compares as 5.
		return feature_nos.Length == 0 || System.Array.IndexOf(feature_nos, (byte)jobNo) >= 0;
	}

	public int quest_id;
	/// <summary>
	/// Created here so QuestData.create can set id and num without allocating them.
	/// </summary>
	public QuestTargetInfo targetItem1 = new QuestTargetInfo();
	public QuestTargetInfo targetItem2 = new QuestTargetInfo();
	public QuestTargetInfo targetItem3 = new QuestTargetInfo();
	public QuestTargetInfo targetMob1 = new QuestTargetInfo();
	public QuestTargetInfo targetMob2 = new QuestTargetInfo();
	public QuestTargetInfo targetMob3 = new QuestTargetInfo();
	public bool isWorldQuest;
	public bool isEventColQuest;
	public int transferMap;
	public string quest_name;
	public string campaignId;
	public bool isGuerrillaRaidQuest;
	public int accept_npc;
	public int shop_no;
	/// <summary>
	/// Compare against QUEST_KIND by casting.
	/// </summary>
	public int quest_kind;
	public int rewardShopCoin;
	public int rewardGachaTicket;
	public bool isWorldBossQuest;
	/// <summary>
	/// Matches ReadDate's fallback, so a row that was never loaded and a row with an unreadable end
	/// both mean "no end".
	/// </summary>
	public DateTime endDateTime = DateTime.MaxValue;
	public int graid_capacity;
	public bool isGldQuest;
	public int special_defeat_field_no;
	public int open_item_id;
	public bool isItemUseQuest;
	public float dpMagnification;
	public int special_trigger;
	public int trig_item_num;
	public bool isWorldMultiQuest;
	public bool isAchieveKind;
	/// <summary>
	/// Compare against QUEST_CATEGORY_TYPE by casting.
	/// </summary>
	public int category;
	public float expMagnification;
	public float jexpMagnification;
	public float moneyMagnification;
	public DateTime startDateTime = DateTime.MinValue;
	public int trig_item_id;
	public int graid_next_quest;
	public int world_start_num;
	public bool isSpaceQuest;
	public WorldQuestRankingRewardInfo rankingReward = new WorldQuestRankingRewardInfo();
	public UnityEngine.Vector3 portalPos;
	public bool isSpecialDefeatKind;
	public bool isCollectKind;
	public bool HasTransferMap;
	public bool isAccountQuest;
	public bool isEnableOpenQuest;
	/// <summary>
	/// Struct fields need no initializer; they start zeroed until create fills them.
	/// </summary>
	public QuestRewardItemInfo rewardItem1;
	public QuestRewardItemInfo rewardItem2;
	public QuestRewardItemInfo rewardItem3;
	public bool disp_flg;
	public DateTime dispStartDate = DateTime.MinValue;
	public DateTime dispEndDate = DateTime.MaxValue;
	public bool isDailyQuest;
	public bool isTimeLimitSet;
	public int graid_max_lv;
	public int graid_min_lv;
	public bool hasRewardExp;
	public int reward_min_exp;
	public int reward_max_exp;
	public bool hasRewardJexp;
	public int reward_min_jexp;
	public int reward_max_jexp;
	public bool hasRewardMoney;
	public int reward_min_money;
	public int reward_max_money;
	public bool hasRewardCurrency;
	public bool hasRewardGachaTicket;
	public bool hasRewardItem;
	public int defeat_field_no;
	public bool isEventSplDefQuest;
	public int evolutionQuest;
	public bool isGuerrillaRaidLimitQuest;
	public string startDate;
	public string endDate;
	public bool isPermitLocale;
	public UnityEngine.Vector3 graid_next_portalPos;
	public int questID;
	public int limit_reincarnation_count_min;
	public bool isFeatureCheck;
	public bool isEventQuest;
	public bool isRepeatType;
	public int trig_quest_id1;
	public int trig_quest_id2;
	public int trig_quest_id3;
	public int trig_lv;
	public int level_upper_limit;
	public int finish_world_item_id;
	public int finish_item_id;
	/// <summary>
	/// Starts as an empty array so checkFeature works before create replaces it with the file's
	/// list.
	/// </summary>
	public byte[] feature_nos = new byte[0];
	public bool is_job_master;
	public bool is_rein_job;
	public bool isExpired;
	public WorldQuestTotalRewardInfo totalRewardItem1 = new WorldQuestTotalRewardInfo();
	public WorldQuestTotalRewardInfo totalRewardItem2 = new WorldQuestTotalRewardInfo();
	public WorldQuestTotalRewardInfo totalRewardItem3 = new WorldQuestTotalRewardInfo();
	/// <summary>The map a completed quest can send the player back to (0: none).</summary>
	public int returnMap;
	/// <summary>Stamina (DP) a raid quest takes to enter.</summary>
	public int costDP;

	public bool HasReturnMap
	{
		// A returnMap of 0 or below means no return map; for example, 12 gives true.
		get { return returnMap > 0; }
	}
}
