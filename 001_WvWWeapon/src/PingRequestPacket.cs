/// <summary>
/// Ping request with no payload; only the packet type identifies it.
/// </summary>
public class PingRequestPacket : RequestPacket
{
	public PingRequestPacket()
	{
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_PING;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
