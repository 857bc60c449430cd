/// <summary>
/// A character's seat on the map server. Seats go out as a word or as a low and a high byte
/// (ExtensionsApis); 0 is no seat.
/// </summary>
public enum SeatNo
{
	None = 0,
}
