/// <summary>
/// Sends PACKET_TYPE_MYTOWER_PARTY_GET_LIST with an empty body, so only the packet type is
/// transmitted.
/// </summary>
public class MyTowerPartyGetListRequestPacket : RequestPacket
{
	public MyTowerPartyGetListRequestPacket()
	{
	}

	public PacketType packetType
	{
		get { return PacketType.PACKET_TYPE_MYTOWER_PARTY_GET_LIST; }
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
