/// <summary>
/// Sends PACKET_TYPE_OFFICIAL_PVP_APPLICATION with the team number as the only body value, written
/// as an int.
/// </summary>
public class OfficialPvPTeamApplicationRequestPacket : RequestPacket
{
	public int teamNo;

	public OfficialPvPTeamApplicationRequestPacket(int teamNoW)
	{
		teamNo = teamNoW;
	}

	public PacketType packetType
	{
		get { return PacketType.PACKET_TYPE_OFFICIAL_PVP_APPLICATION; }
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(teamNo);
	}
}
