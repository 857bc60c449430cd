/// <summary>
/// Sends PACKET_TYPE_OFFICIAL_PVP_RECRUIT_ON_OFF with the tournament number as the only body value,
/// written as an int.
/// </summary>
public class OfficialPvPRecruitOnOffRequestPacket : RequestPacket
{
	private int tournamentNo;

	public OfficialPvPRecruitOnOffRequestPacket(int tounNo)
	{
		tournamentNo = tounNo;
	}

	public PacketType packetType
	{
		get { return PacketType.PACKET_TYPE_OFFICIAL_PVP_RECRUIT_ON_OFF; }
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(tournamentNo);
	}
}
