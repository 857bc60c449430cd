using System;
using System.Collections.Generic;

/// <summary>
/// Table of BuffExElement rows, one a record, read by seekElementAt; the rows of one id are
/// looked up together.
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

	/// <summary>
	/// The rows of one buff id in table order, or null when the id has none.
	/// </summary>
	public BuffExElementList find(int id)
	{
		if (elements == null)
		{
			return null;
		}
		BuffExElement[] rows = Array.FindAll(elements, element => element.id == id);
		if (rows.Length == 0)
		{
			return null;
		}
		BuffExElementList result = new BuffExElementList();
		result.id = id;
		result.list.AddRange(rows);
		return result;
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
