/*
 * Reads a capacity int, then a count of bag entries. Each entry is filled with a long unique
 * number, an item number and an item count.
 */
using UnityEngine;

public class MyRoomGetHouseGarageResponsePacket : ResponsePacket
{
	private int capacity;

	private InventoryListResponsePacket.Bag[] bagItems = new InventoryListResponsePacket.Bag[0];

	public int Capaciy
	{
		get
		{
			return this.capacity;
		}
	}

	public InventoryListResponsePacket.Bag[] BagItems
	{
		get
		{
			return this.bagItems;
		}
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
		this.capacity = response.ReadInt();
		// The count is read inline to size the array, so a count of 0 leaves an empty array and
		// the loop reads nothing.
		this.bagItems = new InventoryListResponsePacket.Bag[response.ReadInt()];
		for (int i = 0; i < this.bagItems.Length; i++)
		{
			this.bagItems[i].itemUniqueNo = response.ReadLongLong();
			this.bagItems[i].itemNo = response.ReadInt();
			this.bagItems[i].itemCount = response.ReadInt();
		}
		return true;
	}
}
