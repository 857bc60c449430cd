/// <summary>
/// A material in the guild room stock.
/// </summary>
public struct GuildRoomMaterialInfo
{
	public int item_id;
	public int item_count;
}
