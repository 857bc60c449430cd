/// <summary>
/// Starts a league entry under one entry rule, sent as the body's only int.
/// </summary>
public class LeagueEntryRequest : RequestPacket
{
	private int entryRule;

	public LeagueEntryRequest(int entryRule)
	{
		this.entryRule = entryRule;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_LEAGUE_ENTRY_START;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(this.entryRule);
	}
}
