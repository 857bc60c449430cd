/*
 * Loads the guild housing category table from a byte buffer or stream and looks rows up by
 * category. create clears old rows, then reads the header, the row count and each row's fields in
 * stored order, turning the two date strings into nullable dates with MasterDate.Parse. Find
 * returns null before any load.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Table of GuildRoomHouseCategoryElement rows, one a record, read by seekElementAt; rows are looked up by category.
/// </summary>
public class GuildRoomHouseCategoryData
{
	public int element_count;
	public GuildRoomHouseCategoryElement[] elements;

	public GuildRoomHouseCategoryData()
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
		elements = new GuildRoomHouseCategoryElement[element_count];
		for (int i = 0; i < element_count; i++)
		{
			dis.seekElementAt(i);
			GuildRoomHouseCategoryElement element = elements[i] = new GuildRoomHouseCategoryElement();
			element.key_item_id = dis.readInt();
			element.category = dis.readInt();
			element.name = dis.readUtf8Len1();
			element.material_stone = dis.readInt();
			element.material_wood = dis.readInt();
			// Both date strings are read in stored order, start before end, so each field lines up
			// with its value.
			element.start_date = MasterDate.Parse(dis.readUtf8Len1());
			element.end_date = MasterDate.Parse(dis.readUtf8Len1());
		}
		return true;
	}

	public GuildRoomHouseCategoryElement Find(int category)
	{
		// Matches category, not key_item_id; if two rows share a category, the first in file order
		// wins.
		return elements == null ? null : Array.Find(elements, element => element.category == category);
	}

	public void dispose()
	{
		elements = null;
		element_count = 0;
	}
}
