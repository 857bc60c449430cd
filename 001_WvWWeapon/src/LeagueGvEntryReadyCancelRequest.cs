/// <summary>
/// Sends PACKET_TYPE_LEAGUE_GV_ENTRY_READY_CANCEL with an empty body, so only the packet type is
/// transmitted.
/// </summary>
public class LeagueGvEntryReadyCancelRequest : RequestPacket
{
	public LeagueGvEntryReadyCancelRequest()
	{
	}

	public PacketType packetType
	{
		get { return PacketType.PACKET_TYPE_LEAGUE_GV_ENTRY_READY_CANCEL; }
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
