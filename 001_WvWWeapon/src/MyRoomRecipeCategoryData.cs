using System;
using System.Collections.Generic;

/// <summary>
/// Table of MyRoomRecipeCategoryElement rows, one a record, read by seekElementAt; rows are looked up by id, or listed by what the player may make.
/// </summary>
public class MyRoomRecipeCategoryData
{
	public int element_count;
	public MyRoomRecipeCategoryElement[] elements;

	public MyRoomRecipeCategoryData()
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
		elements = new MyRoomRecipeCategoryElement[element_count];
		for (int i = 0; i < element_count; i++)
		{
			dis.seekElementAt(i);
			MyRoomRecipeCategoryElement element = elements[i] = new MyRoomRecipeCategoryElement();
			element.id = dis.readInt();
			element.name = dis.readUtf8Len1();
			element.category = (MyRoomRecipeCategoryElement.CATEGORY)dis.readByte();
			element.level = dis.readInt();
			element.key_item_id = dis.readInt();
			element.start_date = MasterDate.Parse(dis.readUtf8Len1());
			element.end_date = MasterDate.Parse(dis.readUtf8Len1());
		}
		return true;
	}

	public MyRoomRecipeCategoryElement Find(int id)
	{
		return elements == null ? null : Array.Find(elements, element => element.id == id);
	}

	/// <summary>
	/// The categories of kind category open at housing_level and now, whose key item (if any) is
	/// among item_ids.
	/// </summary>
	public MyRoomRecipeCategoryElement[] FindAll(int housing_level, DateTime now, int[] item_ids, MyRoomRecipeCategoryElement.CATEGORY category)
	{
		if (elements == null)
		{
			return new MyRoomRecipeCategoryElement[0];
		}
		return Array.FindAll(elements, element => element.category == category && element.level <= housing_level
			&& MasterDate.InPeriod(element.start_date, element.end_date, now)
			&& (element.key_item_id == 0 || Array.IndexOf(item_ids, element.key_item_id) >= 0));
	}

	public void Dispose()
	{
		elements = null;
		element_count = 0;
	}
}
