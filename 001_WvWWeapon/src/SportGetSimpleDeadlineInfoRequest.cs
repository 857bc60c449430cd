/// <summary>
/// Asks how full each sport's entry is; no body.
/// </summary>
public class SportGetSimpleDeadlineInfoRequest : RequestPacket
{
	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_SPORT_GET_DEADLINE_INFO;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
