/// <summary>
/// Requests a character's league result; the body is only the character number as an int.
/// </summary>
public class LeagueResultGetRequest : RequestPacket
{
	private int character_no;

	public LeagueResultGetRequest(int character_no)
	{
		this.character_no = character_no;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_LEAGUE_GET_RESULT;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(this.character_no);
	}
}
