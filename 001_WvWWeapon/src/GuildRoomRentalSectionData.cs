using System;
using System.Collections.Generic;

/// <summary>
/// Table of GuildRoomRentalSectionElement rows, one a record, read by seekElementAt; rows are looked up by id.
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
		element_count = dis.readInt();
		elements = new GuildRoomRentalSectionElement[element_count];
		for (int i = 0; i < element_count; i++)
		{
			dis.seekElementAt(i);
			GuildRoomRentalSectionElement element = elements[i] = new GuildRoomRentalSectionElement();
			element.id = dis.readInt();
		}
		return true;
	}

	public GuildRoomRentalSectionElement find(int id)
	{
		if (elements == null)
		{
			return null;
		}
		return Array.Find(elements, element => element.id == id);
	}

	public GuildRoomRentalSectionElement Find(Predicate<GuildRoomRentalSectionElement> match)
	{
		return elements == null ? null : Array.Find(elements, match);
	}

	public void dispose()
	{
		elements = null;
		element_count = 0;
	}
}
