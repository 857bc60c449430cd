/// <summary>
/// Sends the chosen head icon type; the body is that one value written as an int.
/// </summary>
public class HeadIconSetRequestPacket : RequestPacket
{
	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_HEAD_ICON_SET;
		}
	}

	public HeadIconSetRequestPacket(int type)
	{
		this.icon_type = type;
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(this.icon_type);
	}

	private int icon_type;
}
