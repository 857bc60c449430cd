/// <summary>
/// Sends PACKET_TYPE_MYROOM_PURCHASE_FURNITURE with a product id followed by an item count, both
/// written as ints in that order.
/// </summary>
public class MyRoomPurchaseFurniureRequestPacket : RequestPacket
{
	private int product_id;
	private int item_count;

	public MyRoomPurchaseFurniureRequestPacket(int product_id, int item_count)
	{
		this.product_id = product_id;
		this.item_count = item_count;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_MYROOM_PURCHASE_FURNITURE;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(product_id);
		request.WriteInt(item_count);
	}
}
