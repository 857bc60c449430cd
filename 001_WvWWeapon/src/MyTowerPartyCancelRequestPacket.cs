/// <summary>
/// Sends PACKET_TYPE_MYTOWER_PARTY_CANCEL with an empty body, so only the packet type is
/// transmitted.
/// </summary>
public class MyTowerPartyCancelRequestPacket : RequestPacket
{
	public MyTowerPartyCancelRequestPacket()
	{
	}

	public PacketType packetType
	{
		get { return PacketType.PACKET_TYPE_MYTOWER_PARTY_CANCEL; }
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
