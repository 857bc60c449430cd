using System;
using System.Collections.Generic;

/// <summary>
/// Table of MonsterRaceElement rows, one a record, read by seekElementAt; rows are looked up by id.
/// </summary>
public class MonsterRaceData
{
	public int element_count;
	public MonsterRaceElement[] elements;

	public MonsterRaceData()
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
		elements = new MonsterRaceElement[element_count];
		for (int i = 0; i < element_count; i++)
		{
			dis.seekElementAt(i);
			MonsterRaceElement element = elements[i] = new MonsterRaceElement();
			element.id = dis.readInt();
			element.name = dis.readUtf8Len1();
		}
		return true;
	}

	public MonsterRaceElement find(int id)
	{
		if (elements == null)
		{
			return null;
		}
		return Array.Find(elements, element => element.id == id);
	}

	/// <summary>
	/// The races that the monster book lists (every row, in table order; none before the table is read).
	/// </summary>
	public MonsterRaceElement[] GetDisplayMobBookElements()
	{
		return elements ?? new MonsterRaceElement[0];
	}

	public MonsterRaceElement Find(Predicate<MonsterRaceElement> match)
	{
		return elements == null ? null : Array.Find(elements, match);
	}

	public void Dispose()
	{
		elements = null;
		element_count = 0;
	}
}
