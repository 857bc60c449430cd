/// <summary>
/// A facility section of the guild room.
/// </summary>
public struct GuildRoomPeltaTrofo
{
	public int index;
	public int facility_type;
	public int left_time;
	public int exp;
}
