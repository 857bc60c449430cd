/// <summary>
/// Asks for the members of a sport team.
/// </summary>
public class SportGetTeamMemberListRequest : RequestPacket
{
	private int TeamNo;

	public SportGetTeamMemberListRequest(int TeamNo)
	{
		this.TeamNo = TeamNo;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_SPORT_GET_TEAM_MEMBER_LIST;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(TeamNo);
	}
}
