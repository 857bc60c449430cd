using System;
using System.Collections.Generic;

/// <summary>
/// Table of ItemAstraStockExpElement rows, one a record, read by seekElementAt; rows are looked up by id.
/// </summary>
public class ItemAstraStockExpData
{
	public int element_count;
	public ItemAstraStockExpElement[] elements;

	public ItemAstraStockExpData()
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
		elements = new ItemAstraStockExpElement[element_count];
		for (int i = 0; i < element_count; i++)
		{
			dis.seekElementAt(i);
			ItemAstraStockExpElement element = elements[i] = new ItemAstraStockExpElement();
			element.id = dis.readInt();
			element.exp_max = dis.readInt();
		}
		return true;
	}

	public ItemAstraStockExpElement find(int id)
	{
		if (elements == null)
		{
			return null;
		}
		return Array.Find(elements, element => element.id == id);
	}

	/// <summary>
	/// Stocked exp as a whole percentage of the row's exp_max for the item level, rounded down;
	/// 0 when the level has no row.
	/// </summary>
	public int GetStockExpPercent(int itemLv, int exp)
	{
		ItemAstraStockExpElement element = find(itemLv);
		if (element == null || element.exp_max <= 0)
		{
			return 0;
		}
		return (int)((long)exp * 100 / element.exp_max);
	}

	public ItemAstraStockExpElement Find(Predicate<ItemAstraStockExpElement> match)
	{
		return elements == null ? null : Array.Find(elements, match);
	}

	public void Dispose()
	{
		elements = null;
		element_count = 0;
	}
}
