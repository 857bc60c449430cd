/// <summary>
/// Requests the league entry list; the body carries no fields.
/// </summary>
public class LeagueListEntryRequest : RequestPacket
{
	public LeagueListEntryRequest()
	{
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_LEAGUE_LIST_ENTRY;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
