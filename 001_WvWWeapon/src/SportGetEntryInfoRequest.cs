/// <summary>
/// Asks which sport and team the character is entered in; no body.
/// </summary>
public class SportGetEntryInfoRequest : RequestPacket
{
	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_SPORT_GET_ENTRY_INFO;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
