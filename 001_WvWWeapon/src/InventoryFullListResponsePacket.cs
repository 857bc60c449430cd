/*
 * Decodes a full inventory listing into an array of FullItemInfo structs and answers lookups by
 * item uid. ReadResponse first reads a frame count and a fixed block per item, then the inventory
 * type, owner and weight limit. It then reads up to seven optional sections in a fixed order, each
 * a short count of (item index, values) pairs patching entries already in inBag. Because the
 * stream is sequential, a later section can only be present when every earlier one is. find_by_uid
 * searches whatever inBag holds at call time.
 */
using System;

public class InventoryFullListResponsePacket : ResponsePacket
{
	/// <summary>
	/// Starting as an empty array keeps find_by_uid working, returning null, before any response
	/// has been read.
	/// </summary>
	public FullItemInfo[] inBag = new FullItemInfo[0];

	public int inBagFrameCount;

	public InventoryType type;

	public int owner_no;

	public int weight_limit;

	public InventoryFullListResponsePacket()
	{
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
		this.inBagFrameCount = response.ReadShortAsInt();
		// The array length comes from the wire, so each item index in the optional sections must
		// lie between 0 and this count minus one.
		this.inBag = new FullItemInfo[response.ReadShortAsInt()];
		for (int i = 0; i < this.inBag.Length; i++)
		{
			// FullItemInfo is a value type (it is wrapped in Nullable in find_by_uid), so these
			// writes fill the array slot in place and no allocation per item is needed.
			this.inBag[i].item_uid = response.ReadLongLong();
			this.inBag[i].item_no = response.ReadInt();
			this.inBag[i].item_amount = response.ReadShort();
			this.inBag[i].build_lv = (int)response.ReadByte();
			// build_exp is never sent and released_character_no starts at 0 until the optional
			// section below overwrites it.
			this.inBag[i].build_exp = 0;
			this.inBag[i].locked = response.ReadBool();
			this.inBag[i].uneven_reduce = response.ReadByte();
			this.inBag[i].released_character_no = 0;
		}
		this.type = (InventoryType)response.ReadByte();
		this.owner_no = response.ReadInt();
		this.weight_limit = response.ReadInt();
		// Each optional section is guarded by an end-of-stream check; a shorter payload leaves the
		// later fields at their defaults, such as null arrays and a null arousal_count.
		if (!response.EndOfStream())
		{
			int entryCount = response.ReadShortAsInt();
			for (int j = 0; j < entryCount; j++)
			{
				// Entries are addressed by position in inBag, not by uid; an index at or past
				// inBag.Length throws IndexOutOfRangeException.
				int itemIndex = response.ReadShortAsInt();
				this.inBag[itemIndex].element_item_no = response.ReadInt();
			}
			entryCount = response.ReadShortAsInt();
			for (int k = 0; k < entryCount; k++)
			{
				int itemIndex = response.ReadShortAsInt();
				this.inBag[itemIndex].slot_capcity = (int)response.ReadByte();
				this.inBag[itemIndex].slot_amount = (int)response.ReadByte();
				// slot_amount both sizes extend_item_noS and counts the ints that follow, so a
				// value of 3 reads exactly three item numbers.
				this.inBag[itemIndex].extend_item_noS = new int[this.inBag[itemIndex].slot_amount];
				for (int l = 0; l < this.inBag[itemIndex].slot_amount; l++)
				{
					this.inBag[itemIndex].extend_item_noS[l] = response.ReadInt();
				}
			}
		}
		if (!response.EndOfStream())
		{
			int entryCount = response.ReadShortAsInt();
			for (int m = 0; m < entryCount; m++)
			{
				int itemIndex = response.ReadShortAsInt();
				this.inBag[itemIndex].released_character_no = response.ReadInt();
			}
		}
		if (!response.EndOfStream())
		{
			int entryCount = response.ReadShortAsInt();
			for (int n = 0; n < entryCount; n++)
			{
				int itemIndex = response.ReadShortAsInt();
				// Only items listed here get a non-null arousal_count, which lets callers tell a
				// sent 0 from an absent value.
				this.inBag[itemIndex].arousal_count = new byte?(response.ReadByte());
			}
		}
		if (!response.EndOfStream())
		{
			int entryCount = response.ReadShortAsInt();
			for (int entry = 0; entry < entryCount; entry++)
			{
				int itemIndex = response.ReadShortAsInt();
				this.inBag[itemIndex].monster_type = response.ReadInt();
				this.inBag[itemIndex].type_release_character_no = response.ReadInt();
			}
		}
		if (!response.EndOfStream())
		{
			int entryCount = response.ReadShortAsInt();
			for (int entry = 0; entry < entryCount; entry++)
			{
				int itemIndex = response.ReadShortAsInt();
				int statusCount = response.ReadShortAsInt();
				this.inBag[itemIndex].additional_status_array = new InventoryListResponsePacket.AdditionalStatus_New[statusCount];
				for (int statusIndex = 0; statusIndex < statusCount; statusIndex++)
				{
					this.inBag[itemIndex].additional_status_array[statusIndex].status_type = (InventoryListResponsePacket.RandomStatusType)response.ReadInt();
					this.inBag[itemIndex].additional_status_array[statusIndex].status_value = response.ReadInt();
				}
			}
		}
		if (!response.EndOfStream())
		{
			int entryCount = response.ReadShortAsInt();
			for (int entry = 0; entry < entryCount; entry++)
			{
				int itemIndex = response.ReadShortAsInt();
				// This 4-byte level replaces the single-byte build_lv read earlier, so levels
				// above 255 survive when this section is sent.
				this.inBag[itemIndex].build_lv = response.ReadInt();
			}
		}
		if (!response.EndOfStream())
		{
			int entryCount = response.ReadShortAsInt();
			for (int entry = 0; entry < entryCount; entry++)
			{
				int itemIndex = response.ReadShortAsInt();
				this.inBag[itemIndex].tradeState = response.ReadInt();
			}
		}
		return true;
	}

	public FullItemInfo? find_by_uid(long item_uid)
	{
		// A uid of 0 is treated as no item and returns null without searching.
		if (item_uid == 0L)
		{
			return null;
		}
		// Array.FindIndex returns the first match, so with duplicate uids the earliest entry wins;
		// the result is a copy of the struct, so changing it does not change inBag.
		int index = Array.FindIndex<FullItemInfo>(this.inBag, (FullItemInfo obj) => obj.item_uid == item_uid);
		return (index >= 0) ? new FullItemInfo?(this.inBag[index]) : null;
	}
}
