using System;
using System.Collections.Generic;

/// <summary>
/// Table of SiegeTimeTableElement rows, one a record, read by seekElementAt; rows are looked up by id.
/// </summary>
public class SiegeTimeTableData
{
	public int element_count;
	public SiegeTimeTableElement[] elements;

	public SiegeTimeTableData()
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
		dispose();
		FileDataInputStream dis = new FileDataInputStream(ist);
		short version;
		dis.readHeader(out version);
		element_count = dis.readInt();
		elements = new SiegeTimeTableElement[element_count];
		for (int i = 0; i < element_count; i++)
		{
			dis.seekElementAt(i);
			SiegeTimeTableElement element = elements[i] = new SiegeTimeTableElement();
			element.id = dis.readInt();
			element.game_period = dis.readInt();
			element.game_start_time = dis.readFloat();
			element.game_end_time = dis.readFloat();
		}
		return true;
	}

	public void dispose()
	{
		elements = null;
		element_count = 0;
	}
}
