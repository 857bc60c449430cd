using System;
using System.Collections.Generic;

/// <summary>
/// Table of GuildRoomFarmEffectElement rows, one a record, read by seekElementAt; rows are looked up by id.
/// </summary>
public class GuildRoomFarmEffectData
{
	public int element_count;
	public GuildRoomFarmEffectElement[] elements;

	public GuildRoomFarmEffectData()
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
		Clear();
		FileDataInputStream dis = new FileDataInputStream(ist);
		short version;
		dis.readHeader(out version);
		element_count = dis.readInt();
		elements = new GuildRoomFarmEffectElement[element_count];
		for (int i = 0; i < element_count; i++)
		{
			dis.seekElementAt(i);
			GuildRoomFarmEffectElement element = elements[i] = new GuildRoomFarmEffectElement();
			element.id = dis.readInt();
		}
		return true;
	}

	public GuildRoomFarmEffectElement find(int id)
	{
		if (elements == null)
		{
			return null;
		}
		return Array.Find(elements, element => element.id == id);
	}

	public GuildRoomFarmEffectElement Find(Predicate<GuildRoomFarmEffectElement> match)
	{
		return elements == null ? null : Array.Find(elements, match);
	}

	public void Clear()
	{
		elements = null;
		element_count = 0;
	}
}
