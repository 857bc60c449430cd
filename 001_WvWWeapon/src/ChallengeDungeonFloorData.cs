/*
 * Loads the floors of the challenge dungeons and looks them up. create clears old rows, reads the
 * header and count, then seeks to each record and reads its fields and a count-prefixed list of
 * exits, two ints each. Lookups go by floor id alone, by dungeon, or by dungeon and floor
 * together.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Table of ChallengeDungeonFloorElement rows, one a record, read by seekElementAt; rows are looked up by floor_id.
/// </summary>
public class ChallengeDungeonFloorData
{
	public int element_count;
	public ChallengeDungeonFloorElement[] elements;

	public ChallengeDungeonFloorData()
	{
		element_count = 0;
		elements = null;
	}

	public bool create(byte[] bytes, int size)
	{
		ByteArrayInputStream bais = new ByteArrayInputStream(bytes, size);
		return create(bais);
	}

	public bool create(InputStream ist)
	{
		Dispose();
		FileDataInputStream dis = new FileDataInputStream(ist);
		short version;
		dis.readHeader(out version);
		element_count = dis.readInt();
		elements = new ChallengeDungeonFloorElement[element_count];
		for (int i = 0; i < element_count; i++)
		{
			dis.seekElementAt(i);
			ChallengeDungeonFloorElement element = elements[i] = new ChallengeDungeonFloorElement();
			element.dungeon_id = dis.readInt();
			element.floor_id = dis.readInt();
			element.level = dis.readInt();
			element.field_no = dis.readInt();
			element.limit_time = dis.readInt();
			// For example, a count of 2 is followed by floor_id and enable_sec for the first exit,
			// then the same two for the second.
			element.dest_floors = new ChallengeDungeonFloorElement.DestFloor[dis.readInt()];
			for (int k = 0; k < element.dest_floors.Length; k++)
			{
				element.dest_floors[k] = new ChallengeDungeonFloorElement.DestFloor();
				element.dest_floors[k].floor_id = dis.readInt();
				element.dest_floors[k].enable_sec = dis.readInt();
			}
		}
		return true;
	}

	public ChallengeDungeonFloorElement find(int floor_id)
	{
		if (elements == null)
		{
			return null;
		}
		// Floor ids are matched across all dungeons, so the earliest row with this floor id wins
		// whichever dungeon owns it.
		return Array.Find(elements, element => element.floor_id == floor_id);
	}

	/// <summary>
	/// The floors of one dungeon, in table order.
	/// </summary>
	public ChallengeDungeonFloorElement[] Find(int dungeon_id)
	{
		// Gives an empty array, not null, before loading or when the dungeon has no floors.
		return elements == null ? new ChallengeDungeonFloorElement[0] : Array.FindAll(elements, element => element.dungeon_id == dungeon_id);
	}

	/// <summary>
	/// One floor of one dungeon, or null.
	/// </summary>
	public ChallengeDungeonFloorElement Find(int dungeon_id, int floor_id)
	{
		// Both ids must match, and the result is null if no row has the pair.
		return elements == null ? null : Array.Find(elements, element => element.dungeon_id == dungeon_id && element.floor_id == floor_id);
	}

	public ChallengeDungeonFloorElement Find(Predicate<ChallengeDungeonFloorElement> match)
	{
		return elements == null ? null : Array.Find(elements, match);
	}

	public void Dispose()
	{
		elements = null;
		element_count = 0;
	}
}
