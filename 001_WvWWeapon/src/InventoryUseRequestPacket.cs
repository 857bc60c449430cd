/// <summary>
/// Sends an item use request: the unique number as a long, then force_use as a bool.
/// </summary>
public class InventoryUseRequestPacket : RequestPacket
{
	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_INVENTORYUSE;
		}
	}

	/// <summary>
	/// force_use keeps its default of false here, and that false is still written into the body.
	/// </summary>
	public InventoryUseRequestPacket(long uniqueNo)
	{
		this.outUniqueNo = uniqueNo;
	}

	public InventoryUseRequestPacket(long uniqueNo, bool force_use)
	{
		this.outUniqueNo = uniqueNo;
		this.force_use = force_use;
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteLongLong(this.outUniqueNo);
		request.WriteBool(this.force_use);
	}

	public long outUniqueNo;

	public bool force_use;
}
