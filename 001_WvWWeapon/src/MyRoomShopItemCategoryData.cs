using System;
using System.Collections.Generic;

/// <summary>
/// Table of MyRoomShopItemCategoryElement rows, one a record, read by seekElementAt; rows are looked up by id, or listed by housing level and date.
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
			element.name = dis.readUtf8Len1();
			element.level = dis.readInt();
			element.start_date = MasterDate.Parse(dis.readUtf8Len1());
			element.end_date = MasterDate.Parse(dis.readUtf8Len1());
		}
		return true;
	}

	public MyRoomShopItemCategoryElement Find(int id)
	{
		return elements == null ? null : Array.Find(elements, element => element.id == id);
	}

	/// <summary>
	/// The categories open at housing_level and now.
	/// </summary>
	public MyRoomShopItemCategoryElement[] FindAll(int housing_level, DateTime now)
	{
		if (elements == null)
		{
			return new MyRoomShopItemCategoryElement[0];
		}
		return Array.FindAll(elements, element => element.level <= housing_level && MasterDate.InPeriod(element.start_date, element.end_date, now));
	}

	public void Dispose()
	{
		elements = null;
		element_count = 0;
	}
}
