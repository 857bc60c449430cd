/// <summary>
/// Requests league initialization data; both the constructor and the request body are empty.
/// </summary>
public class LeagueDataInitRequest : RequestPacket
{
	public LeagueDataInitRequest()
	{
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_LEAGUE_INIT;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
