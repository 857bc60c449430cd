/// <summary>
/// State of a guild housing crafting slot; sent as an int.
/// </summary>
public enum GuildRoomHouseSloteState
{
	HOUSNG_SLOT_STATE_INVALID = 0,
	Working = 1,
	Complete = 2,
	Sale = 3,
}
