using System;
using System.Collections.Generic;

/// <summary>
/// Table of MyRoomShopItemElement rows, one a record, read by seekElementAt; rows are looked up by id, or listed by category.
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
			element.id = dis.readInt();
			element.category = dis.readInt();
			element.item_id = dis.readInt();
			element.purchase_price = dis.readInt();
		}
		return true;
	}

	public MyRoomShopItemElement Find(int id)
	{
		return elements == null ? null : Array.Find(elements, element => element.id == id);
	}

	/// <summary>
	/// The goods of a category, in table order.
	/// </summary>
	public MyRoomShopItemElement[] FindAll(int category)
	{
		return elements == null ? new MyRoomShopItemElement[0] : Array.FindAll(elements, element => element.category == category);
	}

	public void Dispose()
	{
		elements = null;
		element_count = 0;
	}
}
