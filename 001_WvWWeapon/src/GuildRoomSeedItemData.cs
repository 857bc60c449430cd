using System;
using System.Collections.Generic;

/// <summary>
/// Table of GuildRoomSeedItemElement rows, one a record, read by seekElementAt; rows are looked up by grow_text_id.
/// </summary>
public class GuildRoomSeedItemData
{
	public int element_count;
	public GuildRoomSeedItemElement[] elements;

	public GuildRoomSeedItemData()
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
		elements = new GuildRoomSeedItemElement[element_count];
		for (int i = 0; i < element_count; i++)
		{
			dis.seekElementAt(i);
			GuildRoomSeedItemElement element = elements[i] = new GuildRoomSeedItemElement();
			element.grow_text_id = dis.readInt();
			element.name = dis.readUtf8Len1();
		}
		return true;
	}

	public GuildRoomSeedItemElement find(int grow_text_id)
	{
		if (elements == null)
		{
			return null;
		}
		return Array.Find(elements, element => element.grow_text_id == grow_text_id);
	}

	public GuildRoomSeedItemElement Find(Predicate<GuildRoomSeedItemElement> match)
	{
		return elements == null ? null : Array.Find(elements, match);
	}

	public List<GuildRoomSeedItemElement> FindAll(Predicate<GuildRoomSeedItemElement> match)
	{
		return elements == null ? new List<GuildRoomSeedItemElement>() : new List<GuildRoomSeedItemElement>(Array.FindAll(elements, match));
	}

	public void dispose()
	{
		elements = null;
		element_count = 0;
	}
}
