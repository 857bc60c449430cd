/// <summary>
/// How a guild room layout change places a piece of furniture: put out new, or move one already placed.
/// </summary>
public enum GuildRoomLayoutChangeType
{
	PUR,
	CHANGE,
}
