using System;
using System.Collections.Generic;

/// <summary>
/// Table of MonsterCollectsElement rows, one a record, read by seekElementAt; rows are looked up by id.
/// </summary>
public class MonsterCollectsData
{
	public int element_count;
	public MonsterCollectsElement[] elements;

	public MonsterCollectsData()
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
		elements = new MonsterCollectsElement[element_count];
		for (int i = 0; i < element_count; i++)
		{
			dis.seekElementAt(i);
			MonsterCollectsElement element = elements[i] = new MonsterCollectsElement();
			element.id = dis.readInt();
			element.mesh_name = dis.readUtf8Len1();
			element.preview_setting = dis.readInt();
		}
		return true;
	}

	public MonsterCollectsElement find(int id)
	{
		if (elements == null)
		{
			return null;
		}
		return Array.Find(elements, element => element.id == id);
	}

	/// <summary>
	/// Every row, in table order; empty before the table is loaded.
	/// </summary>
	public List<MonsterCollectsElement> AllData()
	{
		return elements == null ? new List<MonsterCollectsElement>() : new List<MonsterCollectsElement>(elements);
	}

	public MonsterCollectsElement Find(Predicate<MonsterCollectsElement> match)
	{
		return elements == null ? null : Array.Find(elements, match);
	}

	public void Clear()
	{
		elements = null;
		element_count = 0;
	}
}
