/// <summary>
/// Sends PACKET_TYPE_LEAGUE_GV_INIT with an empty body, so only the packet type is transmitted.
/// </summary>
public class LeagueGvDataInitRequest : RequestPacket
{
	public LeagueGvDataInitRequest()
	{
	}

	public PacketType packetType
	{
		get { return PacketType.PACKET_TYPE_LEAGUE_GV_INIT; }
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
