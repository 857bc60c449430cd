/*
 * Loads the guild housing level table from a byte buffer or stream and finds the row for a housing
 * level. create clears old rows, then reads the header, the row count and each row's seven integer
 * fields in stored order. FindInLevel returns null before a load or when no row has that level.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Table of GuildRoomHouseLevelUpElement rows, one a record, read by seekElementAt; rows are looked up by housing level.
/// </summary>
public class GuildRoomHouseLevelUpData
{
	public int element_count;
	public GuildRoomHouseLevelUpElement[] elements;

	public GuildRoomHouseLevelUpData()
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
		dispose();
		FileDataInputStream dis = new FileDataInputStream(ist);
		short version;
		dis.readHeader(out version);
		element_count = dis.readInt();
		elements = new GuildRoomHouseLevelUpElement[element_count];
		for (int i = 0; i < element_count; i++)
		{
			dis.seekElementAt(i);
			GuildRoomHouseLevelUpElement element = elements[i] = new GuildRoomHouseLevelUpElement();
			// Every field is an int, so swapping two reads would silently swap their values rather
			// than fail.
			element.id = dis.readInt();
			element.level = dis.readInt();
			element.use_gp_max = dis.readInt();
			element.exp = dis.readInt();
			element.floor_obj_max = dis.readInt();
			element.stone_max = dis.readInt();
			element.wood_max = dis.readInt();
		}
		return true;
	}

	public GuildRoomHouseLevelUpElement FindInLevel(int level)
	{
		// Matches level alone and ignores id; with duplicate levels, the first row in file order
		// wins.
		return elements == null ? null : Array.Find(elements, element => element.level == level);
	}

	public void dispose()
	{
		elements = null;
		element_count = 0;
	}
}
