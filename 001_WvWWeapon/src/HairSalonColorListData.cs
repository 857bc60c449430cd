/*
 * Loads the salon's hair colour table from a byte buffer or any InputStream into the public
 * elements array, after clearing any earlier table. The class has no lookup of its own, so the
 * rows are reached through elements, in file order.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Table of HairSalonColorListElement rows, one a record, read by seekElementAt; rows are looked up by id.
/// </summary>
public class HairSalonColorListData
{
	public int element_count;
	public HairSalonColorListElement[] elements;

	public HairSalonColorListData()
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
		elements = new HairSalonColorListElement[element_count];
		for (int i = 0; i < element_count; i++)
		{
			dis.seekElementAt(i);
			HairSalonColorListElement element = elements[i] = new HairSalonColorListElement();
			// Each record holds five ints in this order: id, unlock quest, price, ticket item and
			// ticket count.
			element.id = dis.readInt();
			element.clear_quest = dis.readInt();
			element.price = dis.readInt();
			element.item_no = dis.readInt();
			element.item_count = dis.readInt();
		}
		return true;
	}

	public void Dispose()
	{
		elements = null;
		element_count = 0;
	}
}
