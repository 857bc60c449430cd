/// <summary>
/// A piece of furniture placed in the guild housing.
/// </summary>
public struct GuildRoomLayoutInfo
{
	public long item_unique_id;
	public UnityEngine.Vector3 position;
	public int direction;
	public long parent_item_id;
	public int attach_point;
	public int item_no;
	public int client_position_1;
	public int client_position_2;
}
