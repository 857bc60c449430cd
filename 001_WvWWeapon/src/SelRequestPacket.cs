/// <summary>
/// Sends under the SEL_ITEM packet type; the body is the item UID as 64 bits, then the amount as an
/// int.
/// </summary>
public class SelRequestPacket : RequestPacket
{
	private long item_uid;
	private int amount;

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_SEL_ITEM;
		}
	}

	public SelRequestPacket(long item_uid, int amount)
	{
		this.item_uid = item_uid;
		this.amount = amount;
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteLongLong(item_uid);
		request.WriteInt(amount);
	}
}
