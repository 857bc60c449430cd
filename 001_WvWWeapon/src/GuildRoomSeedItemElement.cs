using System;

/// <summary>
/// One row of GuildRoomSeedItemData.
/// </summary>
public class GuildRoomSeedItemElement
{
	public int id;
	public int grow_text_id;
	public string name;
	public string description;
	/// <summary>Farm kind (1 field, 2 fish, 3 tree, 4 mine).</summary>
	public int kind;
	/// <summary>Facility level the seed opens at.</summary>
	public int level;
	public int cost;
	public TimeSpan harvest_time;
	/// <summary>GuildRoomSeedLotteryData row of a fishing seed.</summary>
	public int lottery_id_field_fish;
	public DateTime? start_date;
	public DateTime? end_date;

	/// <summary>
	/// How long the seed takes: a fishing seed its longest catch time, others harvest_time.
	/// </summary>
	public TimeSpan GetHarvestTime()
	{
		if (kind == 2)
		{
			TimeSpan shortest, longest;
			GlobalResources.GLOBAL_RESOURCES.guildRoomSeedLotteryData.GetFishTime(lottery_id_field_fish, out shortest, out longest);
			return longest;
		}
		return harvest_time;
	}
}
