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
			element.game_period = System.DateTime.TryParse(dis.readUtf8Len1(), out System.DateTime period) ? period : System.DateTime.MinValue;
			element.game_start_time = dis.readUtf8Len1();
			element.game_end_time = dis.readUtf8Len1();
		}
		return true;
	}

	/// <summary>
	/// Whether now_time falls in a siege day's hours (start and end as "HH:mm" on game_period's
	/// date, both bounds excluded). table gets that row, or else the next row still to come.
	/// </summary>
	public bool IsSession(System.Action<SiegeTimeTableElement> table, System.DateTime now_time)
	{
		SiegeTimeTableElement next = null;
		if (elements != null)
		{
			foreach (SiegeTimeTableElement element in elements)
			{
				System.DateTime start = element.game_period.Date + System.TimeSpan.Parse(element.game_start_time);
				System.DateTime end = element.game_period.Date + System.TimeSpan.Parse(element.game_end_time);
				if (start < now_time && now_time < end)
				{
					table(element);
					return true;
				}
				if (now_time <= start && (next == null || element.game_period < next.game_period))
				{
					next = element;
				}
			}
		}
		if (next != null)
		{
			table(next);
		}
		return false;
	}

	public void dispose()
	{
		elements = null;
		element_count = 0;
	}
}
