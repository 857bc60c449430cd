/// <summary>
/// Sets the push notification receive mode, written as one short; the parameterless constructor
/// uses mode 1.
/// </summary>
public class PushNotificationModeRequestPacket : RequestPacket
{
	public PushNotificationModeRequestPacket()
	{
		this.recvMode = 1;
	}

	public PushNotificationModeRequestPacket(short recvMode)
	{
		this.recvMode = recvMode;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_PUSH_NOTIFICATION_MODE;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteShort(this.recvMode);
	}

	public short recvMode;
}
