using System;
using System.Collections.Generic;

/// <summary>
/// Table of GuildRoomHouseRecipeElement rows, one a record, read by seekElementAt; rows are looked up by create_furniture_id.
/// </summary>
public class GuildRoomHouseRecipeData
{
	public int element_count;
	public GuildRoomHouseRecipeElement[] elements;

	public GuildRoomHouseRecipeData()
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
		elements = new GuildRoomHouseRecipeElement[element_count];
		for (int i = 0; i < element_count; i++)
		{
			dis.seekElementAt(i);
			GuildRoomHouseRecipeElement element = elements[i] = new GuildRoomHouseRecipeElement();
			element.create_furniture_id = dis.readInt();
			element.jpName = dis.readUtf8Len1();
		}
		return true;
	}

	public GuildRoomHouseRecipeElement find(int create_furniture_id)
	{
		if (elements == null)
		{
			return null;
		}
		return Array.Find(elements, element => element.create_furniture_id == create_furniture_id);
	}

	public GuildRoomHouseRecipeElement Find(Predicate<GuildRoomHouseRecipeElement> match)
	{
		return elements == null ? null : Array.Find(elements, match);
	}

	public void dispose()
	{
		elements = null;
		element_count = 0;
	}
}
