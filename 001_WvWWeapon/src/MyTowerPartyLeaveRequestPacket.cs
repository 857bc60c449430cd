/// <summary>
/// Sends PACKET_TYPE_MYTOWER_PARTY_LEAVE with an empty body, so only the packet type is
/// transmitted.
/// </summary>
public class MyTowerPartyLeaveRequestPacket : RequestPacket
{
	public MyTowerPartyLeaveRequestPacket()
	{
	}

	public PacketType packetType
	{
		get { return PacketType.PACKET_TYPE_MYTOWER_PARTY_LEAVE; }
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
