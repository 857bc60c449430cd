/// <summary>
/// Moves an item out of the guild garage: the body is a leading int 0, the item UID as 64 bits,
/// then the amount as an int.
/// </summary>
public class GuildGarageMovetoBagRequest : RequestPacket
{
	private long item_uid;

	private int amount;

	public PacketType packetType => PacketType.PACKET_TYPE_GUILD_GARAGE_MOVE_TOBAG_KBN;

	public GuildGarageMovetoBagRequest(long item_uid, int amount)
	{
		this.item_uid = item_uid;
		this.amount = amount;
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(0);
		request.WriteLongLong(item_uid);
		request.WriteInt(amount);
	}
}
