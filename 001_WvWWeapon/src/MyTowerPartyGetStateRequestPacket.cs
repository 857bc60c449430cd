/// <summary>
/// Sends PACKET_TYPE_MYTOWER_PARTY_GET_STATE with an empty body, so only the packet type is
/// transmitted.
/// </summary>
public class MyTowerPartyGetStateRequestPacket : RequestPacket
{
	public MyTowerPartyGetStateRequestPacket()
	{
	}

	public PacketType packetType
	{
		get { return PacketType.PACKET_TYPE_MYTOWER_PARTY_GET_STATE; }
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
