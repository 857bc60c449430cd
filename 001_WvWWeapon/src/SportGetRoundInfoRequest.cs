/// <summary>
/// Names the sport round-info packet type and writes nothing into the request body.
/// </summary>
public class SportGetRoundInfoRequest : RequestPacket
{
	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_SPORT_GET_ROUND_INFO;
		}
	}

	public SportGetRoundInfoRequest()
	{
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
