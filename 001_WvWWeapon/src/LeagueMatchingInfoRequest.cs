/// <summary>
/// Requests league matching information with an empty body and no fields.
/// </summary>
public class LeagueMatchingInfoRequest : RequestPacket
{
	public LeagueMatchingInfoRequest()
	{
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_LEAGUE_MATCHING_INFO;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
