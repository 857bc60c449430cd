/// <summary>
/// Builds up an item using one cost item and one bonus item; the body is three 64-bit UIDs in
/// order: target, cost, then bonus.
/// </summary>
public class ItemBuildupRequest : RequestPacket
{
	private long item_uid;
	private long cost_item_uid;
	private long bonus_item_uid;

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_ITEM_BUILDUP;
		}
	}

	public ItemBuildupRequest(long item_uid, long cost_item_uid, long bonus_item_uid)
	{
		this.item_uid = item_uid;
		this.cost_item_uid = cost_item_uid;
		this.bonus_item_uid = bonus_item_uid;
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteLongLong(item_uid);
		request.WriteLongLong(cost_item_uid);
		request.WriteLongLong(bonus_item_uid);
	}
}
