using System;
using System.Collections.Generic;

/// <summary>
/// Table of GuildStyleLevelElement rows, one a record, read by seekElementAt; rows are looked up by id.
/// </summary>
public class GuildStyleLevelData
{
	public int element_count;
	public GuildStyleLevelElement[] elements;

	public GuildStyleLevelData()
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
		elements = new GuildStyleLevelElement[element_count];
		for (int i = 0; i < element_count; i++)
		{
			dis.seekElementAt(i);
			GuildStyleLevelElement element = elements[i] = new GuildStyleLevelElement();
			element.id = dis.readInt();
			element.style_lv = dis.readInt();
			element.effect_bonus1 = dis.readInt();
			element.effect_bonus2 = dis.readInt();
		}
		return true;
	}

	public GuildStyleLevelElement find(int id)
	{
		if (elements == null)
		{
			return null;
		}
		return Array.Find(elements, element => element.id == id);
	}

	public GuildStyleLevelElement Find(Predicate<GuildStyleLevelElement> match)
	{
		return elements == null ? null : Array.Find(elements, match);
	}

	public void Dispose()
	{
		elements = null;
		element_count = 0;
	}
}
