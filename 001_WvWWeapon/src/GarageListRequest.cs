/// <summary>
/// Requests an inventory listing; the body is only the inventory type, narrowed to a single byte.
/// </summary>
public class GarageListRequest : RequestPacket
{
	public InventoryType type;

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_GARAGE_LIST_KBN;
		}
	}

	public GarageListRequest(InventoryType type)
	{
		this.type = type;
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteByte((byte)type);
	}
}
