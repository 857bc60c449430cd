using System;
using System.Collections.Generic;

/// <summary>
/// Table of MonsterDropElement rows, one a record, read by seekElementAt; rows are looked up by id.
/// </summary>
public class MonsterDropData
{
	public int element_count;
	public MonsterDropElement[] elements;

	public MonsterDropData()
	{
		element_count = 0;
		elements = null;
	}

	public static MonsterDropData Instance()
	{
		return GlobalResources.GLOBAL_RESOURCES.monsterDropData;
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
		elements = new MonsterDropElement[element_count];
		for (int i = 0; i < element_count; i++)
		{
			dis.seekElementAt(i);
			MonsterDropElement element = elements[i] = new MonsterDropElement();
			element.id = dis.readInt();
		}
		return true;
	}

	public MonsterDropElement find(int id)
	{
		if (elements == null)
		{
			return null;
		}
		return Array.Find(elements, element => element.id == id);
	}

	public MonsterDropElement Find(Predicate<MonsterDropElement> match)
	{
		return elements == null ? null : Array.Find(elements, match);
	}

	public void Dispose()
	{
		elements = null;
		element_count = 0;
	}
}
