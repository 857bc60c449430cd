using System;
using System.Collections.Generic;

/// <summary>
/// Table of MonsterElement rows, one a record, read by seekElementAt; rows are looked up by id.
/// </summary>
public class MonsterData
{
	public int element_count;
	public MonsterElement[] elements;

	public MonsterData()
	{
		element_count = 0;
		elements = null;
	}

	public static MonsterData Instance()
	{
		return GlobalResources.GLOBAL_RESOURCES.monsterData;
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
		elements = new MonsterElement[element_count];
		for (int i = 0; i < element_count; i++)
		{
			dis.seekElementAt(i);
			MonsterElement element = elements[i] = new MonsterElement();
			element.id = dis.readInt();
		}
		return true;
	}

	public MonsterElement FindById(int id)
	{
		if (elements == null)
		{
			return null;
		}
		return Array.Find(elements, element => element.id == id);
	}

	public MonsterElement GetElement(int id)
	{
		if (elements == null)
		{
			return null;
		}
		return Array.Find(elements, element => element.id == id);
	}

	public MonsterElement find(int id)
	{
		if (elements == null)
		{
			return null;
		}
		return Array.Find(elements, element => element.id == id);
	}

	public MonsterElement Find(Predicate<MonsterElement> match)
	{
		return elements == null ? null : Array.Find(elements, match);
	}

	public void Clear()
	{
		elements = null;
		element_count = 0;
	}
}
