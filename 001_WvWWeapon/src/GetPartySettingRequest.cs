/// <summary>
/// Asks for the party settings; it has no fields and writes an empty body.
/// </summary>
public class GetPartySettingRequest : RequestPacket
{
	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_PARTY_GET_SETTING;
		}
	}

	public GetPartySettingRequest()
	{
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
