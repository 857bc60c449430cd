using System;
using System.Collections.Generic;

/// <summary>
/// Table of MyRoomShopItemCategoryElement rows, one a record, read by seekElementAt; rows are looked up by id.
/// </summary>
public class MyRoomShopItemCategoryData
{
	public int element_count;
	public MyRoomShopItemCategoryElement[] elements;

	public MyRoomShopItemCategoryData()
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
		elements = new MyRoomShopItemCategoryElement[element_count];
		for (int i = 0; i < element_count; i++)
		{
			dis.seekElementAt(i);
			MyRoomShopItemCategoryElement element = elements[i] = new MyRoomShopItemCategoryElement();
			element.id = dis.readInt();
		}
		return true;
	}

	public MyRoomShopItemCategoryElement find(int id)
	{
		if (elements == null)
		{
			return null;
		}
		return Array.Find(elements, element => element.id == id);
	}

	public MyRoomShopItemCategoryElement Find(Predicate<MyRoomShopItemCategoryElement> match)
	{
		return elements == null ? null : Array.Find(elements, match);
	}

	public List<MyRoomShopItemCategoryElement> FindAll(Predicate<MyRoomShopItemCategoryElement> match)
	{
		return elements == null ? new List<MyRoomShopItemCategoryElement>() : new List<MyRoomShopItemCategoryElement>(Array.FindAll(elements, match));
	}

	public void Dispose()
	{
		elements = null;
		element_count = 0;
	}
}
