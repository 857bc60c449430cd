/// <summary>
/// Withdraws the character's team from the sport; no body.
/// </summary>
public class SportCancelEntryRequest : RequestPacket
{
	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_SPORT_CANCEL_ENTRY;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
