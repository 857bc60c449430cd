/// <summary>
/// Sends PACKET_TYPE_MYTOWER_PARTY_TRY_PARTY with an empty body, so only the packet type is
/// transmitted.
/// </summary>
public class MyTowerPartyTryPartyRequestPacket : RequestPacket
{
	public MyTowerPartyTryPartyRequestPacket()
	{
	}

	public PacketType packetType
	{
		get { return PacketType.PACKET_TYPE_MYTOWER_PARTY_TRY_PARTY; }
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
