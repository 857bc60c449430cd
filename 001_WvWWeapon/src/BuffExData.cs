using System;
using System.Collections.Generic;

/// <summary>
/// Table of BuffExElement rows, one a record, read by seekElementAt; rows are looked up by id.
/// </summary>
public class BuffExData
{
	public int element_count;
	public BuffExElement[] elements;

	public BuffExData()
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
		elements = new BuffExElement[element_count];
		for (int i = 0; i < element_count; i++)
		{
			dis.seekElementAt(i);
			BuffExElement element = elements[i] = new BuffExElement();
			element.id = dis.readInt();
			element.effect_value = dis.readInt();
			element.effect_time = dis.readFloat();
		}
		return true;
	}

	public BuffExElement find(int id)
	{
		if (elements == null)
		{
			return null;
		}
		return Array.Find(elements, element => element.id == id);
	}

	public BuffExElement Find(Predicate<BuffExElement> match)
	{
		return elements == null ? null : Array.Find(elements, match);
	}

	public void dispose()
	{
		elements = null;
		element_count = 0;
	}
}
