/*
 * Loads type-enhance rows from a binary table, each with an id, a type and three cost items.
 * create calls dispose, reads a header and a row count, then seeks to each record and reads its
 * ints in their stored order.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Table of ItemTypeEnhanceElement rows, one a record, read by seekElementAt; rows are looked up by id.
/// </summary>
public class ItemTypeEnhanceData
{
	public int element_count;
	public ItemTypeEnhanceElement[] elements;

	public ItemTypeEnhanceData()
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
		elements = new ItemTypeEnhanceElement[element_count];
		for (int i = 0; i < element_count; i++)
		{
			dis.seekElementAt(i);
			ItemTypeEnhanceElement element = elements[i] = new ItemTypeEnhanceElement();
			element.id = dis.readInt();
			element.type = dis.readInt();
			// Each cost slot is stored as an id and then a count, with slots one to three in turn.
			element.cost_item1.id = dis.readInt();
			element.cost_item1.num = dis.readInt();
			element.cost_item2.id = dis.readInt();
			element.cost_item2.num = dis.readInt();
			element.cost_item3.id = dis.readInt();
			element.cost_item3.num = dis.readInt();
		}
		return true;
	}

	public void dispose()
	{
		elements = null;
		element_count = 0;
	}
}
