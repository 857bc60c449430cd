using System;
using System.Collections.Generic;

/// <summary>
/// Table of ItemArousalsElement rows, one a record, read by seekElementAt; rows are looked up by id.
/// </summary>
public class ItemArousalsData
{
	public int element_count;
	public ItemArousalsElement[] elements;

	public ItemArousalsData()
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
		elements = new ItemArousalsElement[element_count];
		for (int i = 0; i < element_count; i++)
		{
			dis.seekElementAt(i);
			ItemArousalsElement element = elements[i] = new ItemArousalsElement();
			element.id = dis.readInt();
			element.item_no = dis.readInt();
			element.rank = dis.readInt();
			element.type = dis.readInt();
		}
		return true;
	}

	/// <summary>
	/// The row of arousal item itemNo, or null.
	/// </summary>
	public ItemArousalsElement FindFromItem(int itemNo)
	{
		return elements == null ? null : System.Array.Find(elements, element => element.item_no == itemNo);
	}

	public void Clear()
	{
		elements = null;
		element_count = 0;
	}
}
