/// <summary>
/// Pays one item into a guild. The body is a leading int 0, the item UID as 64 bits and the amount
/// as an int, then a bool telling whether the item comes from the garage.
/// </summary>
public class GuildPaymentRequest : RequestPacket
{
	private long item_uid;

	private int amount;

	private bool is_garage;

	public PacketType packetType => PacketType.PACKET_TYPE_GUILD_PAYMENT_KBN;

	public GuildPaymentRequest(long item_uid, int amount, bool is_garage)
	{
		this.item_uid = item_uid;
		this.amount = amount;
		this.is_garage = is_garage;
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(0);
		request.WriteLongLong(item_uid);
		request.WriteInt(amount);
		request.WriteBool(is_garage);
	}
}
