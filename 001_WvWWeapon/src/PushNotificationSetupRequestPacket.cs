/// <summary>
/// Registers a device for push notifications. Both constructors fix osType at 2, and the body is
/// osType and recvMode as shorts, then the device token string.
/// </summary>
public class PushNotificationSetupRequestPacket : RequestPacket
{
	public PushNotificationSetupRequestPacket()
	{
		// The parameterless form uses receive mode 1 and string.Empty as the token.
		string text = string.Empty;
		this.osType = 2;
		this.deviceToken = text;
		this.recvMode = 1;
	}

	public PushNotificationSetupRequestPacket(string token, short recvMode)
	{
		this.osType = 2;
		this.deviceToken = token;
		this.recvMode = recvMode;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_PUSH_NOTIFICATION_SETUP;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteShort(this.osType);
		request.WriteShort(this.recvMode);
		request.WriteStdString(this.deviceToken, true);
	}

	public string deviceToken;

	public short osType;

	public short recvMode;
}
