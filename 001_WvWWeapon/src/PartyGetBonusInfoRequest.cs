/// <summary>
/// Requests party bonus information; nothing follows the packet type, so the body is empty.
/// </summary>
public class PartyGetBonusInfoRequest : RequestPacket
{
	public PartyGetBonusInfoRequest()
	{
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_PARTY_GET_BONUS_INFO;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
