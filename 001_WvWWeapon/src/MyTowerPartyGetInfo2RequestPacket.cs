/// <summary>
/// Sends PACKET_TYPE_MYTOWER_PARTY_GET_INFO2 with one party number as the whole body, written as a
/// 64-bit value.
/// </summary>
public class MyTowerPartyGetInfo2RequestPacket : RequestPacket
{
	private long outMyTowerPartyNo;

	public MyTowerPartyGetInfo2RequestPacket(long myTowerPartyNo)
	{
		this.outMyTowerPartyNo = myTowerPartyNo;
	}

	public PacketType packetType
	{
		get { return PacketType.PACKET_TYPE_MYTOWER_PARTY_GET_INFO2; }
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteLongLong(outMyTowerPartyNo);
	}
}
