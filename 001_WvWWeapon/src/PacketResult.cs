/// <summary>
/// The one-byte result that the character delete and KPI replies carry. Success is 0x10, as in
/// ServerApiResult, so a zeroed value (no reply read) is not a success.
/// </summary>
public enum PacketResult
{
	SUCCESS = 0x10
}
