/// <summary>
/// Sends PACKET_TYPE_LEAGUE_GV_ENTRY_READY_START with an empty body, so only the packet type is
/// transmitted.
/// </summary>
public class LeagueGvEntryReadyRequest : RequestPacket
{
	public LeagueGvEntryReadyRequest()
	{
	}

	public PacketType packetType
	{
		get { return PacketType.PACKET_TYPE_LEAGUE_GV_ENTRY_READY_START; }
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
