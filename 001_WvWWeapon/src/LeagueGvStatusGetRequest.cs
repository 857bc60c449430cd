/// <summary>
/// Sends PACKET_TYPE_LEAGUE_GV_GET_STATUS with a body made of the single guild number, written as
/// an int.
/// </summary>
public class LeagueGvStatusGetRequest : RequestPacket
{
	private int guild_no;

	public LeagueGvStatusGetRequest(int guild_no)
	{
		this.guild_no = guild_no;
	}

	public PacketType packetType
	{
		get { return PacketType.PACKET_TYPE_LEAGUE_GV_GET_STATUS; }
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(guild_no);
	}
}
