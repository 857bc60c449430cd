/// <summary>
/// An item harvested from a guild room plot.
/// </summary>
public struct GuildRoomHarvestInfo
{
	public int harvest_index;
	public int item_id;
	public int item_count;
}
