/// <summary>
/// One farm plot of a guild room facility.
/// </summary>
public struct GuildRoomFacilityInfo
{
	public int farm_kind;
	public int farm_index;
	public int seed_item_id;
	public int bonus_value;
	public bool harvest_flg;
	public int time_left;
}
