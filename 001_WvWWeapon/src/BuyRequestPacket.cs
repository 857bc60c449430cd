/// <summary>
/// Builds a buy-item request: the packet type is fixed, and the body is the item number followed by
/// the amount, both as ints.
/// </summary>
public class BuyRequestPacket : RequestPacket
{
	private int item_no;
	private int amount;

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_BUY_ITEM;
		}
	}

	public BuyRequestPacket(int item_no, int amount)
	{
		this.item_no = item_no;
		this.amount = amount;
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(item_no);
		request.WriteInt(amount);
	}
}
