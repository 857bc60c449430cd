using System;
using System.Collections.Generic;

/// <summary>
/// Table of GuildRoomFacilityElement rows, one a record, read by seekElementAt; rows are looked up by id.
/// </summary>
public class GuildRoomFacilityData
{
	public int element_count;
	public GuildRoomFacilityElement[] elements;

	public GuildRoomFacilityData()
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
		elements = new GuildRoomFacilityElement[element_count];
		for (int i = 0; i < element_count; i++)
		{
			dis.seekElementAt(i);
			GuildRoomFacilityElement element = elements[i] = new GuildRoomFacilityElement();
			element.id = dis.readInt();
			element.name = dis.readUtf8Len1();
			element.is_permanent_open = dis.readBool();
			element.level_up_table = dis.readInt();
			element.description = dis.readUtf8Len1();
			element.type = dis.readInt();
			element.cost = dis.readInt();
			element.min_rental_day = dis.readInt();
			element.max_rental_day = dis.readInt();
		}
		return true;
	}

	public GuildRoomFacilityElement find(int id)
	{
		if (elements == null)
		{
			return null;
		}
		return Array.Find(elements, element => element.id == id);
	}

	public GuildRoomFacilityElement Find(Predicate<GuildRoomFacilityElement> match)
	{
		return elements == null ? null : Array.Find(elements, match);
	}

	public void dispose()
	{
		elements = null;
		element_count = 0;
	}
}
