/// <summary>
/// Requests item special buff info; the body is empty.
/// </summary>
public class ItemSpecialBuffRequestPacket : RequestPacket
{
	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_GET_ITEM_SPECIAL_BUFF_INFO;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
