/// <summary>
/// Requests one page of an inventory listing: the type narrowed to one byte, the page as an int,
/// then a short version that defaults to 2. The packet type is virtual, so a subclass may override
/// it.
/// </summary>
public class GarageListByPageRequest : RequestPacket
{
	public InventoryType type;

	public int page;

	public short version;

	public virtual PacketType packetType => PacketType.PACKET_TYPE_GARAGE_LIST_BY_PAGE;

	public GarageListByPageRequest(InventoryType type, int page_, short version = 2)
	{
		this.type = type;
		page = page_;
		this.version = version;
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteByte((byte)type);
		request.WriteInt(page);
		request.WriteShort(version);
	}
}
