/// <summary>
/// Sends the ToS agree request with an empty body.
/// </summary>
public class TosAgreeRequestPacket : RequestPacket
{
	public TosAgreeRequestPacket()
	{
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_TOS_AGREE;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
