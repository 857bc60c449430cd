/// <summary>
/// One row of ChallengeDungeonData.
/// </summary>
public class ChallengeDungeonElement
{
	/// <summary>
	/// Challenge dungeon categories, numbered from 1; ALL follows them (the menus count up to it).
	/// </summary>
	public enum Category
	{
		FREE = 1,
		KEY,
		VERY_EASY,
		HARD,
		HELL,
		EVOLUTION,
		ADVENT,
		COLORI,
		DUNGEON_POINT,
		FORMALIN,
		LOTTORY,
		MULTI_BOSS,
		RESIDENT,
		SECRET,
		SUPPLY,
		ALL,
	}

	/// <summary>
	/// The one day of the week the dungeon opens on (System.DayOfWeek + 1), or NONE for every day.
	/// </summary>
	public enum Week
	{
		NONE = 0,
		SUNDAY,
		MONDAY,
		TUESDAY,
		WEDNESDAY,
		THURSDAY,
		FRIDAY,
		SATURDAY,
	}

	/// <summary>
	/// What entering uses up: nothing, or the key item.
	/// </summary>
	public enum ConsumeType
	{
		NONE = 0,
		KEY_ITEM,
	}

	public int key_item_no;
	public string end_time_hm;
	public string start_time_hm;
	public int campaignId;
	public string end_time;
	public int use_dp;
	public int shop_no;
	public string start_time;
	public int person_num;
	public float dpMagnification;
	public int limit_inspection;
	public int limit_time;
	public float expMagnification;
	public float jexpMagnification;
	public float moneyMagnification;
	public bool isGuildOnly;
	public bool isPermitLocale;
	public Week week;
	public ConsumeType consumeType;
	public string dispMessage;
	public string dungeon_name;
	public int dungeon_id;
	public int start_floor_no;
	public Category category;
	public string supposition_inspection;
	public bool show;
	public int hide;
	public int limit_reincarnation_count_min;
	public int[] key_dungeon_id;
	public int open_fee;
	public float open_fee_scale;
	public string startDate;
	public string endDate;
	public bool pet_box_check;
	public UnityEngine.Vector3 portal_pop_pos;
	public string portal_effect_release;
	public string portal_effect_not_release;
}
