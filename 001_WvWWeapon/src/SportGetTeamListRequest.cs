/// <summary>
/// Asks for the teams entered in a sport.
/// </summary>
public class SportGetTeamListRequest : RequestPacket
{
	private int SportNo;

	public SportGetTeamListRequest(int SportNo)
	{
		this.SportNo = SportNo;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_SPORT_GET_TEAM_LIST;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(SportNo);
	}
}
