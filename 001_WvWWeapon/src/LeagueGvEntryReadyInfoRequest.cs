/// <summary>
/// Sends PACKET_TYPE_LEAGUE_GV_ENTRY_READY_INFO with an empty body, so only the packet type is
/// transmitted.
/// </summary>
public class LeagueGvEntryReadyInfoRequest : RequestPacket
{
	public LeagueGvEntryReadyInfoRequest()
	{
	}

	public PacketType packetType
	{
		get { return PacketType.PACKET_TYPE_LEAGUE_GV_ENTRY_READY_INFO; }
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
