/// <summary>
/// Cancels a league entry; the class has no fields, so the body is empty.
/// </summary>
public class LeagueEntryCancelRequest : RequestPacket
{
	public LeagueEntryCancelRequest()
	{
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_LEAGUE_ENTRY_CANCEL;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
