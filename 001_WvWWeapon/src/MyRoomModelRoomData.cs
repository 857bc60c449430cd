using System;
using System.Collections.Generic;

/// <summary>
/// Table of MyRoomModelRoomElement rows, one a record, read by seekElementAt; rows are listed by date, or looked up by their map.
/// </summary>
public class MyRoomModelRoomData
{
	public int element_count;
	public MyRoomModelRoomElement[] elements;

	public MyRoomModelRoomData()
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
		elements = new MyRoomModelRoomElement[element_count];
		for (int i = 0; i < element_count; i++)
		{
			dis.seekElementAt(i);
			MyRoomModelRoomElement element = elements[i] = new MyRoomModelRoomElement();
			element.id = dis.readInt();
			element.field_no = dis.readInt();
			element.ac_shop_product_id = dis.readInt();
			element.start_date = MasterDate.Parse(dis.readUtf8Len1());
			element.end_date = MasterDate.Parse(dis.readUtf8Len1());
		}
		return true;
	}

	/// <summary>
	/// The model rooms open at now.
	/// </summary>
	public MyRoomModelRoomElement[] FindAll(DateTime now)
	{
		return elements == null ? new MyRoomModelRoomElement[0] : Array.FindAll(elements, element => MasterDate.InPeriod(element.start_date, element.end_date, now));
	}

	/// <summary>
	/// The set product of the model room on map field_no (0: none).
	/// </summary>
	public int GetACShopProductID(int field_no)
	{
		MyRoomModelRoomElement element = elements == null ? null : Array.Find(elements, e => e.field_no == field_no);
		return element == null ? 0 : element.ac_shop_product_id;
	}

	public void Dispose()
	{
		elements = null;
		element_count = 0;
	}
}
