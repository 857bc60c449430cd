/// <summary>
/// Requests the current inspection display setting with an empty body.
/// </summary>
public class InspectionDisplayFlagRequestPacket : RequestPacket
{
	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_GET_INSPECTION_DISPLAY;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
