/// <summary>
/// Sends an item exchange for one lineup id, written as an int; the id can also be read back
/// afterwards through the ItemmExchangeLineupId property.
/// </summary>
public class ItemExchangeExecRequestPacket : RequestPacket
{
	public int ItemmExchangeLineupId
	{
		get
		{
			return this.itemExchangeLineupId;
		}
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_ITEM_EXCHANGE_EXEC;
		}
	}

	public ItemExchangeExecRequestPacket(int itemExchangeLineupId)
	{
		this.itemExchangeLineupId = itemExchangeLineupId;
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(this.itemExchangeLineupId);
	}

	private int itemExchangeLineupId;
}
