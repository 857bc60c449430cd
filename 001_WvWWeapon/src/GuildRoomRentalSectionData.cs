/*
 * Loads the guild room rental section table from a byte buffer or stream and looks sections up by
 * id. create clears old rows, then reads the header, the row count and each row's id and guild
 * points in stored order. Find returns null before a load or after dispose.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Table of GuildRoomRentalSectionElement rows, one a record, read by seekElementAt; rows are the facility rental sections by index.
/// </summary>
public class GuildRoomRentalSectionData
{
	public int element_count;
	public GuildRoomRentalSectionElement[] elements;

	public GuildRoomRentalSectionData()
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
		elements = new GuildRoomRentalSectionElement[element_count];
		for (int i = 0; i < element_count; i++)
		{
			dis.seekElementAt(i);
			GuildRoomRentalSectionElement element = elements[i] = new GuildRoomRentalSectionElement();
			element.id = dis.readInt();
			element.guild_point = dis.readInt();
		}
		return true;
	}

	public GuildRoomRentalSectionElement Find(int id)
	{
		// Linear scan; among duplicate ids, the first row in file order wins.
		return elements == null ? null : Array.Find(elements, element => element.id == id);
	}

	public void dispose()
	{
		elements = null;
		element_count = 0;
	}
}
