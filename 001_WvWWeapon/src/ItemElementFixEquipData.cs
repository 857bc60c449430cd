using System;
using System.Collections.Generic;

/// <summary>
/// Table of ItemElementFixEquipElement rows, one a record, read by seekElementAt; rows are looked up by id.
/// </summary>
public class ItemElementFixEquipData
{
	public int element_count;
	public ItemElementFixEquipElement[] elements;

	public ItemElementFixEquipData()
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
		elements = new ItemElementFixEquipElement[element_count];
		for (int i = 0; i < element_count; i++)
		{
			dis.seekElementAt(i);
			ItemElementFixEquipElement element = elements[i] = new ItemElementFixEquipElement();
			element.id = dis.readInt();
			element.element_type = dis.readInt();
			element.element_icon_path = dis.readUtf8Len1();
		}
		return true;
	}

	/// <summary>
	/// The fixed-element row of an item, keyed by item number; null when the item has none.
	/// </summary>
	public ItemElementFixEquipElement find(int id)
	{
		if (elements == null)
		{
			return null;
		}
		return Array.Find(elements, element => element.id == id);
	}

	public void Dispose()
	{
		elements = null;
		element_count = 0;
	}
}
