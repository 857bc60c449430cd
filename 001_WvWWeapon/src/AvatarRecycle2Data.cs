/*
 * Loads avatar recycle recipes from a binary table and finds one by recipe id, base avatar or hint
 * id. create empties the table through Dispose, reads the header and the row count, then seeks
 * each row and reads its seven ints. Both find overloads return null before create has run and
 * after Dispose.
 */
using System;

/// <summary>
/// Avatar recycle recipes, found by recipe id, base avatar or hint id.
/// </summary>
public class AvatarRecycle2Data
{
	public enum SearchType
	{
		ID,
		BaseItem,
		HINT_ID,
	}

	public int element_count;
	public AvatarRecycle2Element[] elements;

	public bool create(byte[] bytes, int size)
	{
		Dispose();
		FileDataInputStream dis = new FileDataInputStream(new ByteArrayInputStream(bytes, size));
		dis.readHeader();
		element_count = dis.readInt();
		elements = new AvatarRecycle2Element[element_count];
		for (int i = 0; i < element_count; i++)
		{
			dis.seekElementAt(i);
			AvatarRecycle2Element element = elements[i] = new AvatarRecycle2Element();
			element.id = dis.readInt();
			element.base_item = dis.readInt();
			element.hint_id = dis.readInt();
			element.material_category = dis.readInt();
			element.material_sub_category = dis.readInt();
			element.cost_amount = dis.readInt();
			element.create_item = dis.readInt();
		}
		return true;
	}

	public AvatarRecycle2Element find(int id)
	{
		return find(id, SearchType.ID);
	}

	public AvatarRecycle2Element find(int value, SearchType type)
	{
		if (elements == null)
		{
			return null;
		}
		// The type picks the single field compared with value; for example, with BaseItem the
		// first recipe whose base_item equals value is returned, even when other recipes share it.
		return Array.Find(elements, element =>
			(type == SearchType.ID && element.id == value)
			|| (type == SearchType.BaseItem && element.base_item == value)
			|| (type == SearchType.HINT_ID && element.hint_id == value));
	}

	public void Dispose()
	{
		elements = null;
		element_count = 0;
	}
}
