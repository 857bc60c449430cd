/*
 * Immutable record of one placed item as read from a layout reply, set only by the constructor. It
 * holds two long ids, a direction, a placement number, an item number and an x/y position. The
 * constructor's parameter order is the same as the wire order that
 * MyRoomGetLayoutInfoResponsePacket reads.
 */
using UnityEngine;

public class MyRoomLayoutInfo
{
	private long item_unique_id;

	private int direction;

	private long parent_item_unique_id;

	private int placement_no;

	private int item_no;

	private int client_pos_x;

	private int client_pos_y;

	public MyRoomLayoutInfo(long item_unique_id, int direction, long parent_item_unique_id, int placement_no, int item_no, int client_pos_x, int client_pos_y)
	{
		this.item_unique_id = item_unique_id;
		this.direction = direction;
		this.parent_item_unique_id = parent_item_unique_id;
		this.placement_no = placement_no;
		this.item_no = item_no;
		this.client_pos_x = client_pos_x;
		this.client_pos_y = client_pos_y;
	}

	public long ItemUniqueId
	{
		get
		{
			return this.item_unique_id;
		}
	}

	public int Direction
	{
		get
		{
			return this.direction;
		}
	}

	public long ParentItemUniqueId
	{
		get
		{
			return this.parent_item_unique_id;
		}
	}

	public int PlacementNo
	{
		get
		{
			return this.placement_no;
		}
	}

	public int ItemNo
	{
		get
		{
			return this.item_no;
		}
	}

	public int ClientPosX
	{
		get
		{
			return this.client_pos_x;
		}
	}

	public int ClientPosY
	{
		get
		{
			return this.client_pos_y;
		}
	}

	/// <summary>
	/// Labels are separated by two spaces, e.g. "ItemUniqueId:100  Direction:1
	/// ParentItemUniqueId:0  PlacementNo:3  ItemNo:50  ClientPosX:4  ClientPosY:6".
	/// </summary>
	public string ToStringMembers
	{
		get
		{
			return string.Concat(new object[]
			{
				"ItemUniqueId:",
				this.ItemUniqueId,
				"  Direction:",
				this.Direction,
				"  ParentItemUniqueId:",
				this.ParentItemUniqueId,
				"  PlacementNo:",
				this.PlacementNo,
				"  ItemNo:",
				this.ItemNo,
				"  ClientPosX:",
				this.ClientPosX,
				"  ClientPosY:",
				this.ClientPosY
			});
		}
	}
}
