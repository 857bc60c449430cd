using System;
using System.Collections.Generic;

/// <summary>
/// Table of MyRoomShopItemElement rows, one a record, read by seekElementAt; rows are looked up by item_id.
/// </summary>
public class MyRoomShopItemData
{
	public int element_count;
	public MyRoomShopItemElement[] elements;

	public MyRoomShopItemData()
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
		elements = new MyRoomShopItemElement[element_count];
		for (int i = 0; i < element_count; i++)
		{
			dis.seekElementAt(i);
			MyRoomShopItemElement element = elements[i] = new MyRoomShopItemElement();
			element.item_id = dis.readInt();
			element.purchase_price = dis.readInt();
			element.item_element = dis.readInt();
			element.jpName = dis.readUtf8Len1();
		}
		return true;
	}

	public MyRoomShopItemElement find(int item_id)
	{
		if (elements == null)
		{
			return null;
		}
		return Array.Find(elements, element => element.item_id == item_id);
	}

	public MyRoomShopItemElement Find(Predicate<MyRoomShopItemElement> match)
	{
		return elements == null ? null : Array.Find(elements, match);
	}

	public List<MyRoomShopItemElement> FindAll(Predicate<MyRoomShopItemElement> match)
	{
		return elements == null ? new List<MyRoomShopItemElement>() : new List<MyRoomShopItemElement>(Array.FindAll(elements, match));
	}

	public void Dispose()
	{
		elements = null;
		element_count = 0;
	}
}
