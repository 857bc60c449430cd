/// <summary>
/// Sends PACKET_TYPE_MYTOWER_PARTY_MEMBER with an empty body, so only the packet type is
/// transmitted.
/// </summary>
public class MyTowerPartyMemberRequestPacket : RequestPacket
{
	public MyTowerPartyMemberRequestPacket()
	{
	}

	public PacketType packetType
	{
		get { return PacketType.PACKET_TYPE_MYTOWER_PARTY_MEMBER; }
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
