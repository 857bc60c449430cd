/// <summary>
/// Sends PACKET_TYPE_MYTOWER_PARTY_GET_INFO3 with one party number as the whole body, written as a
/// 64-bit value.
/// </summary>
public class MyTowerPartyGetInfo3RequestPacket : RequestPacket
{
	private long outMyTowerPartyNo;

	public MyTowerPartyGetInfo3RequestPacket(long myTowerPartyNo)
	{
		this.outMyTowerPartyNo = myTowerPartyNo;
	}

	public PacketType packetType
	{
		get { return PacketType.PACKET_TYPE_MYTOWER_PARTY_GET_INFO3; }
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteLongLong(outMyTowerPartyNo);
	}
}
