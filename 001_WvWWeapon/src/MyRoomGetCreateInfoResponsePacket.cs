/*
 * Reads a result code and then, whatever that result is, two count-prefixed lists. The first holds
 * active slots, each built from three ints into a MyRoomCreateSlotInfo. The second holds the
 * indexes of empty slots.
 */
using UnityEngine;

public class MyRoomGetCreateInfoResponsePacket : ResponsePacket
{
	private ServerApiResult result;

	private MyRoomCreateSlotInfo[] active_slot_array;

	private int[] empty_slot_index_array;

	public ServerApiResult Result
	{
		get
		{
			return this.result;
		}
	}

	public MyRoomCreateSlotInfo[] ActiveSlotArray
	{
		get
		{
			return this.active_slot_array;
		}
	}

	public int[] EmptySlotIndexArray
	{
		get
		{
			return this.empty_slot_index_array;
		}
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
		this.result = (ServerApiResult)response.ReadInt();
		// Read even when the result is not OK, so the payload must still carry both counts.
		int activeSlotCount = response.ReadInt();
		this.active_slot_array = new MyRoomCreateSlotInfo[activeSlotCount];
		for (int i = 0; i < this.active_slot_array.Length; i++)
		{
			int slot_index = response.ReadInt();
			int recipe_id = response.ReadInt();
			int left_time = response.ReadInt();
			this.active_slot_array[i] = new MyRoomCreateSlotInfo(slot_index, recipe_id, left_time);
		}
		// For one active slot and two empty ones, the reply holds 8 ints in total: result, count,
		// three slot ints, count and two indexes.
		int emptySlotCount = response.ReadInt();
		this.empty_slot_index_array = new int[emptySlotCount];
		for (int j = 0; j < this.empty_slot_index_array.Length; j++)
		{
			this.empty_slot_index_array[j] = response.ReadInt();
		}
		return true;
	}
}
