/// <summary>
/// Builds up an item by consuming several others. The body is the item UID, the number of cost
/// items as an int, every cost UID as 64 bits, then every cost amount narrowed to a short. Both
/// loops run over cost_item_uidS.Length, so cost_amountS needs at least that many entries.
/// </summary>
public class ItemBuildup2Request : RequestPacket
{
	private long item_uid;
	private long[] cost_item_uidS;
	private int[] cost_amountS;

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_ITEM_BUILDUP2;
		}
	}

	public ItemBuildup2Request(long item_uid, long[] cost_item_uidS, int[] cost_amountS)
	{
		this.item_uid = item_uid;
		this.cost_item_uidS = cost_item_uidS;
		this.cost_amountS = cost_amountS;
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteLongLong(item_uid);
		request.WriteInt(cost_item_uidS.Length);
		for (int i = 0; i < cost_item_uidS.Length; i++)
		{
			request.WriteLongLong(cost_item_uidS[i]);
		}
		for (int j = 0; j < cost_item_uidS.Length; j++)
		{
			request.WriteShort((short)cost_amountS[j]);
		}
	}
}
