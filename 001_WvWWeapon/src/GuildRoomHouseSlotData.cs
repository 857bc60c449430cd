/*
 * Loads the guild housing crafting slot table from a byte buffer or stream and looks slots up by
 * id. create clears old rows, then reads the header, the row count and each row's id and guild
 * points. Find returns null before a load or after dispose.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Table of GuildRoomHouseSlotElement rows, one a record, read by seekElementAt; rows are the making slots by index.
/// </summary>
public class GuildRoomHouseSlotData
{
	public int element_count;
	public GuildRoomHouseSlotElement[] elements;

	public GuildRoomHouseSlotData()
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
		// A count of zero gives an empty array, so Find then returns null for every id.
		element_count = dis.readInt();
		elements = new GuildRoomHouseSlotElement[element_count];
		for (int i = 0; i < element_count; i++)
		{
			dis.seekElementAt(i);
			GuildRoomHouseSlotElement element = elements[i] = new GuildRoomHouseSlotElement();
			element.id = dis.readInt();
			element.guild_point = dis.readInt();
		}
		return true;
	}

	public GuildRoomHouseSlotElement Find(int id)
	{
		// Linear scan; among duplicate ids, the first row wins.
		return elements == null ? null : Array.Find(elements, element => element.id == id);
	}

	public void dispose()
	{
		elements = null;
		element_count = 0;
	}
}
