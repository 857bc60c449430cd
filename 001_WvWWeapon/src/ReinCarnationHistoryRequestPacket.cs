/// <summary>
/// Requests reincarnation history; nothing is written to the body.
/// </summary>
public class ReinCarnationHistoryRequestPacket : RequestPacket
{
	public ReinCarnationHistoryRequestPacket()
	{
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_REQ_REINCARNATION_HISTORY;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
