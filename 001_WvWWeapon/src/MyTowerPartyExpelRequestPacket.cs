/// <summary>
/// Sends PACKET_TYPE_MYTOWER_PARTY_EXPEL with the target character number as the only body value,
/// written as an int.
/// </summary>
public class MyTowerPartyExpelRequestPacket : RequestPacket
{
	private int outTargetCharacterNo;

	public MyTowerPartyExpelRequestPacket(int targetCharacterNo)
	{
		this.outTargetCharacterNo = targetCharacterNo;
	}

	public PacketType packetType
	{
		get { return PacketType.PACKET_TYPE_MYTOWER_PARTY_EXPEL; }
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(outTargetCharacterNo);
	}
}
