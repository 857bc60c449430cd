/// <summary>
/// One row of GuildRoomFacilityData.
/// </summary>
public class GuildRoomFacilityElement
{
	public int id;
	public string name;
	public bool is_permanent_open;
	public int level_up_table;
	public string description;
	public int type;
	public int cost;
	public int min_rental_day;
	public int max_rental_day;
}
