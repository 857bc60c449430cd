/// <summary>
/// The map server's answer to entering a field or room; sent as one byte.
/// </summary>
public enum MapApiResult
{
	None = 0,
	Success = 1,
	Busy = 2,
	Kicked = 3,
	Banned = 4,
	Notice = 5,
	ServerMove = 6,
	ChannelMove = 7,
	StaminaShortage = 8,
	ROOM_IS_CLOSED = 9,
	EXCEPTION = 10,
	STANDBY = 11,
}
