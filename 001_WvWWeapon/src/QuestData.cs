/*
 * Loads the quest table from a binary stream and answers lookups on it. create(byte[], int) hands
 * the bytes and size to a ByteArrayInputStream and passes it to create(InputStream). That overload
 * clears the old rows, reads a header and a row count, then for each row seeks to its record and
 * reads its fields, in a fixed order, into a new QuestElement. Date bounds go through ReadDate,
 * which falls back to an open bound. find, Find and GetEnumerator all treat a table that was never
 * loaded (elements null) as empty.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Table of QuestElement rows, one a record, read by seekElementAt; rows are looked up by quest_id.
/// </summary>
public class QuestData
{
	/// <summary>
	/// Equals elements.Length after create; 0 before the first load and after Clear.
	/// </summary>
	public int element_count;
	/// <summary>
	/// Null until create runs, so every reader checks for null instead of assuming an empty array.
	/// </summary>
	public QuestElement[] elements;

	public QuestData()
	{
		element_count = 0;
		elements = null;
	}

	public bool create(byte[] bytes, int size)
	{
		ByteArrayInputStream bais = new ByteArrayInputStream(bytes, size);
		return create(bais);
	}

	public bool create(InputStream ist)
	{
		// Dropping the previous rows first means a second load replaces the table instead of
		// adding to it.
		Clear();
		FileDataInputStream dis = new FileDataInputStream(ist);
		short version;
		dis.readHeader(out version);
		// A count of 0 gives an empty but non-null array, so find then returns null for every id.
		element_count = dis.readInt();
		elements = new QuestElement[element_count];
		for (int i = 0; i < element_count; i++)
		{
			// Each row is read from its own record's start, not from wherever the previous row's
			// reads stopped.
			dis.seekElementAt(i);
			// The row is stored in the array before its fields are set; QuestElement is a class,
			// so the writes below land in the stored row.
			QuestElement element = elements[i] = new QuestElement();
			element.quest_id = dis.readInt();
			// The target holders already exist through QuestElement's initializers, so only their
			// id and num are written here.
			element.targetItem1.id = dis.readInt();
			element.targetItem1.num = dis.readInt();
			element.targetItem2.id = dis.readInt();
			element.targetItem2.num = dis.readInt();
			element.targetItem3.id = dis.readInt();
			element.targetItem3.num = dis.readInt();
			element.targetMob1.id = dis.readInt();
			element.targetMob1.num = dis.readInt();
			element.targetMob2.id = dis.readInt();
			element.targetMob2.num = dis.readInt();
			element.targetMob3.id = dis.readInt();
			element.targetMob3.num = dis.readInt();
			element.isWorldQuest = dis.readBool();
			element.isEventColQuest = dis.readBool();
			element.transferMap = dis.readInt();
			element.quest_name = dis.readUtf8Len1();
			element.genre = dis.readUtf8Len1();
			element.recommend_Level = dis.readUtf8Len1();
			element.campaignId = dis.readUtf8Len1();
			element.isGuerrillaRaidQuest = dis.readBool();
			element.accept_npc = dis.readInt();
			element.quest_kind = dis.readInt();
			element.rewardShopCoin = dis.readInt();
			element.rewardGachaTicket = dis.readInt();
			element.isWorldBossQuest = dis.readBool();
			// A bound that does not match the format becomes DateTime.MaxValue, so the quest has
			// no end.
			element.endDateTime = ReadDate(dis.readUtf8Len1(), DateTime.MaxValue);
			element.graid_capacity = dis.readInt();
			element.isGldQuest = dis.readBool();
			element.special_defeat_field_no = dis.readInt();
			element.open_item_id = dis.readInt();
			element.isItemUseQuest = dis.readBool();
			element.dpMagnification = dis.readFloat();
			element.special_trigger = dis.readInt();
			element.trig_item_num = dis.readInt();
			element.isWorldMultiQuest = dis.readBool();
			element.isAchieveKind = dis.readBool();
			element.category = dis.readInt();
			element.expMagnification = dis.readFloat();
			element.jexpMagnification = dis.readFloat();
			element.moneyMagnification = dis.readFloat();
			// An unreadable start becomes DateTime.MinValue, so the quest is open from the
			// beginning.
			element.startDateTime = ReadDate(dis.readUtf8Len1(), DateTime.MinValue);
			element.trig_item_id = dis.readInt();
			element.graid_next_quest = dis.readInt();
			element.world_start_num = dis.readInt();
			element.isSpaceQuest = dis.readBool();
			element.rankingReward.rank = dis.readInt();
			element.rankingReward.itemID = dis.readInt();
			element.rankingReward.num = dis.readInt();
			// C# evaluates arguments left to right, so the three floats go to x, y and z in stream
			// order.
			element.portalPos = new UnityEngine.Vector3(dis.readFloat(), dis.readFloat(), dis.readFloat());
			element.isSpecialDefeatKind = dis.readBool();
			element.isCollectKind = dis.readBool();
			element.HasTransferMap = dis.readBool();
			element.isAccountQuest = dis.readBool();
			element.isEnableOpenQuest = dis.readBool();
			// QuestRewardItemInfo is a struct, but element.rewardItem1 is a field of a class
			// instance, so these writes change the stored value and not a copy.
			element.rewardItem1.id = dis.readInt();
			element.rewardItem1.num = dis.readInt();
			element.rewardItem1.rate = dis.readFloat();
			element.rewardItem2.id = dis.readInt();
			element.rewardItem2.num = dis.readInt();
			element.rewardItem2.rate = dis.readFloat();
			element.rewardItem3.id = dis.readInt();
			element.rewardItem3.num = dis.readInt();
			element.rewardItem3.rate = dis.readFloat();
			element.disp_flg = dis.readBool();
			element.dispStartDate = ReadDate(dis.readUtf8Len1(), DateTime.MinValue);
			element.dispEndDate = ReadDate(dis.readUtf8Len1(), DateTime.MaxValue);
			element.isDailyQuest = dis.readBool();
			element.isTimeLimitSet = dis.readBool();
			element.graid_max_lv = dis.readInt();
			element.graid_min_lv = dis.readInt();
			element.hasRewardExp = dis.readBool();
			element.reward_min_exp = dis.readInt();
			element.reward_max_exp = dis.readInt();
			element.hasRewardJexp = dis.readBool();
			element.reward_min_jexp = dis.readInt();
			element.reward_max_jexp = dis.readInt();
			element.hasRewardMoney = dis.readBool();
			element.reward_min_money = dis.readInt();
			element.reward_max_money = dis.readInt();
			element.hasRewardCurrency = dis.readBool();
			element.hasRewardGachaTicket = dis.readBool();
			element.hasRewardItem = dis.readBool();
			element.defeat_field_no = dis.readInt();
			element.isEventSplDefQuest = dis.readBool();
			element.evolutionQuest = dis.readInt();
			element.isGuerrillaRaidLimitQuest = dis.readBool();
			// Unlike startDateTime and endDateTime, these two bounds are kept as raw text.
			element.startDate = dis.readUtf8Len1();
			element.endDate = dis.readUtf8Len1();
			element.isPermitLocale = dis.readBool();
			// The same left-to-right order fills x, y and z.
			element.graid_next_portalPos = new UnityEngine.Vector3(dis.readFloat(), dis.readFloat(), dis.readFloat());
			element.questID = dis.readInt();
			element.limit_reincarnation_count_min = dis.readInt();
			element.isFeatureCheck = dis.readBool();
			element.isEventQuest = dis.readBool();
			element.isRepeatType = dis.readBool();
			element.trig_quest_id1 = dis.readInt();
			element.trig_quest_id2 = dis.readInt();
			element.trig_quest_id3 = dis.readInt();
			element.trig_lv = dis.readInt();
			element.level_upper_limit = dis.readInt();
			element.finish_world_item_id = dis.readInt();
			element.finish_item_id = dis.readInt();
			// The job count is a single byte, so a quest lists 0 to 255 jobs; 0 makes checkFeature
			// accept every job.
			element.feature_nos = new byte[dis.readByte()];
			for (int j = 0; j < element.feature_nos.Length; j++)
			{
				element.feature_nos[j] = dis.readByte();
			}
			element.is_job_master = dis.readBool();
			element.is_rein_job = dis.readBool();
			element.isExpired = dis.readBool();
			element.totalRewardItem1.exp = dis.readInt();
			element.totalRewardItem1.jexp = dis.readInt();
			element.totalRewardItem1.money = dis.readInt();
			element.totalRewardItem2.exp = dis.readInt();
			element.totalRewardItem2.jexp = dis.readInt();
			element.totalRewardItem2.money = dis.readInt();
			element.totalRewardItem3.exp = dis.readInt();
			element.totalRewardItem3.jexp = dis.readInt();
			element.totalRewardItem3.money = dis.readInt();
			element.shop_no = dis.readInt();
			element.returnMap = dis.readInt();
			element.costDP = dis.readInt();
		}
		// Has no false path; it returns true once every row has been read.
		return true;
	}

	/// <summary>
	/// A period bound written "yyyy/MM/dd HH:mm:ss"; an empty or unreadable one leaves the period
	/// open on that side.
	/// </summary>
	static DateTime ReadDate(string text, DateTime open)
	{
		DateTime date;
		// The parse uses the invariant culture and an exact format, so the device's locale does
		// not change the result; for example, text without its seconds part fails and yields the
		// open bound.
		return DateTime.TryParseExact(text, "yyyy/MM/dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out date) ? date : open;
	}

	public QuestElement find(int quest_id)
	{
		if (elements == null)
		{
			return null;
		}
		// Array.Find returns the first match, so when two rows share a quest_id the earlier row
		// wins; it returns null when none matches.
		return Array.Find(elements, element => element.quest_id == quest_id);
	}

	/// <summary>
	/// The rows in table order, for the quest menus that walk every quest.
	/// </summary>
	public IEnumerator<QuestElement> GetEnumerator()
	{
		if (elements == null)
		{
			// An unloaded table yields nothing, so a foreach over the data does not throw.
			yield break;
		}
		foreach (QuestElement element in elements)
		{
			yield return element;
		}
	}

	public QuestElement Find(Predicate<QuestElement> match)
	{
		// Returns the first row in table order that satisfies match, or null.
		return elements == null ? null : Array.Find(elements, match);
	}

	public void Clear()
	{
		// After this, find and Find return null and the enumerator yields nothing until create
		// runs again.
		elements = null;
		element_count = 0;
	}
}
