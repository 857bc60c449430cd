/*
 * Loads a table whose records carry only an id. create drops earlier rows, reads the header and
 * the count, then seeks to each record and reads its id into a new MyRoomHousingStatusElement.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Table of MyRoomHousingStatusElement rows, one a record, read by seekElementAt; rows are looked up by id.
/// </summary>
public class MyRoomHousingStatusData
{
	public int element_count;
	public MyRoomHousingStatusElement[] elements;

	public MyRoomHousingStatusData()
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
		elements = new MyRoomHousingStatusElement[element_count];
		for (int i = 0; i < element_count; i++)
		{
			// Seeking to each record by index means a row's reads need not consume the whole
			// record.
			dis.seekElementAt(i);
			MyRoomHousingStatusElement element = elements[i] = new MyRoomHousingStatusElement();
			element.id = dis.readInt();
		}
		return true;
	}

	public void Dispose()
	{
		elements = null;
		element_count = 0;
	}
}
