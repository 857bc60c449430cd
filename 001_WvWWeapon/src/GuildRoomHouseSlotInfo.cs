/// <summary>
/// A crafting slot of the guild housing.
/// </summary>
public struct GuildRoomHouseSlotInfo
{
	public GuildRoomHouseSloteState state;
	public int slot_index;
	public int recipe_no;
	public int left_time;
}
