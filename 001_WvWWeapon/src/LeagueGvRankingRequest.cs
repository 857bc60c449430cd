/// <summary>
/// Asks for a ranking under PACKET_TYPE_LEAGUE_GVG_RANKING. The body is the type written as an int,
/// followed by the is_last flag written as a bool.
/// </summary>
public class LeagueGvRankingRequest : RequestPacket
{
	private int type;
	private bool is_last;

	public LeagueGvRankingRequest(int type, bool is_last)
	{
		this.type = type;
		this.is_last = is_last;
	}

	public PacketType packetType
	{
		get { return PacketType.PACKET_TYPE_LEAGUE_GVG_RANKING; }
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(type);
		request.WriteBool(is_last);
	}
}
