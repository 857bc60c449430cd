/// <summary>
/// Requests the inventory list with an empty body.
/// </summary>
public class InventoryListRequestPacket : RequestPacket
{
	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_INVENTRYLIST;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
