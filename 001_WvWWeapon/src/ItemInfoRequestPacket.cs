/// <summary>
/// Requests info on one item, sending only its unique number written as a long.
/// </summary>
public class ItemInfoRequestPacket : RequestPacket
{
	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_ITEMINFO;
		}
	}

	public ItemInfoRequestPacket(long uniqueNo)
	{
		this.outUniqueNo = uniqueNo;
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteLongLong(this.outUniqueNo);
	}

	public long outUniqueNo;
}
