/// <summary>
/// One row of ChallengeDungeonData.
/// </summary>
public class ChallengeDungeonElement
{
	/// <summary>
	/// Challenge dungeon categories.
	/// </summary>
	public enum Category
	{
		ALL = 0,
		FREE,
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
	}

	public int key_item_no;
	public string end_time_hm;
	public string start_time_hm;
	public string campaignId;
	public float end_time;
	public bool use_dp;
	public int shop_no;
	public float start_time;
	public int person_num;
	public float dpMagnification;
	public int limit_inspection;
	public float limit_time;
	public float expMagnification;
	public float jexpMagnification;
	public float moneyMagnification;
	public bool isGuildOnly;
	public bool isPermitLocale;
	public int week;
	public int consumeType;
	public int dispMessage;
	public string dungeon_name;
	public int dungeon_id;
	public int start_floor_no;
	public Category category;
	public int supposition_inspection;
	public int show;
	public bool hide;
	public int limit_reincarnation_count_min;
	public int key_dungeon_id;
	public int open_fee;
	public float open_fee_scale;
	public string startDate;
	public string endDate;
	public int pet_box_check;
}
