/// <summary>
/// Sends only the packet type; the body is empty.
/// </summary>
public class MyTowerPartyGetStateRequestPacket : RequestPacket
{
	public MyTowerPartyGetStateRequestPacket()
	{
	}

	public PacketType packetType
	{
		get { return PacketType.PACKET_TYPE_MYTOWER_TRYSOLO; }
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
