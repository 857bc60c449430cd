/*
 * Sells several items in one request by keeping an item count and parallel uid and amount arrays.
 * Three constructors fill them from arrays, from lists or from ItemUidAndAmount pairs. The body is
 * the count followed by each uid and its amount.
 */
using System.Collections.Generic;

public class SellSomeItemsRequestPacket : RequestPacket
{
	public SellSomeItemsRequestPacket(long[] item_uids, int[] amounts)
	{
		// The array form keeps the caller's arrays, so changes made to them before writing show up
		// in the body. amounts must have at least item_uids.Length entries.
		this.item_num = item_uids.Length;
		this.item_uid = item_uids;
		this.amount = amounts;
	}

	public SellSomeItemsRequestPacket(List<long> item_uids, List<int> amounts)
	{
		this.item_num = item_uids.Count;
		this.item_uid = item_uids.ToArray();
		this.amount = amounts.ToArray();
	}

	public SellSomeItemsRequestPacket(List<ItemUidAndAmount> item_datas)
	{
		this.item_num = item_datas.Count;
		this.item_uid = new long[item_datas.Count];
		this.amount = new int[item_datas.Count];
		int num = 0;
		// For example, pairs (100, 3) and (200, 1) give uids {100, 200} and amounts {3, 1},
		// written as 2, 100, 3, 200, 1.
		foreach (ItemUidAndAmount itemUidAndAmount in item_datas)
		{
			this.item_uid[num] = itemUidAndAmount.itemUid;
			this.amount[num] = itemUidAndAmount.amount;
			num++;
		}
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_SEL_SOME_ITEMS;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(this.item_num);
		for (int i = 0; i < this.item_num; i++)
		{
			request.WriteLongLong(this.item_uid[i]);
			request.WriteInt(this.amount[i]);
		}
	}

	private int item_num;

	private long[] item_uid;

	private int[] amount;
}

/// <summary>
/// Immutable uid and amount pair consumed by the list constructor above.
/// </summary>
public struct ItemUidAndAmount
{
	public ItemUidAndAmount(long itemUid, int amount)
	{
		this.itemUid = itemUid;
		this.amount = amount;
	}

	public readonly long itemUid;

	public readonly int amount;
}
