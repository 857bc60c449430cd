/// <summary>
/// Asks for the teams of the Nico event; no body.
/// </summary>
public class NicoTeamGetTeamDetailRequest : RequestPacket
{
	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_NICOTEAM_GET_DETAIL;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
