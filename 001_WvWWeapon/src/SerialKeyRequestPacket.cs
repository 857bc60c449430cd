/// <summary>
/// Requests the serial key for one event id, written as a single int.
/// </summary>
public class SerialKeyRequestPacket : RequestPacket
{
	public SerialKeyRequestPacket(int eventId)
	{
		this.eventId = eventId;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_EVENT_SERIALKEY;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(this.eventId);
	}

	public int eventId;
}
