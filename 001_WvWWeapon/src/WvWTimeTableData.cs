using System;
using System.Collections.Generic;

/// <summary>
/// Table of WvWTimeTableElement rows, one a record, read by seekElementAt; rows are looked up by id.
/// </summary>
public class WvWTimeTableData
{
	public int element_count;
	public WvWTimeTableElement[] elements;

	public WvWTimeTableData()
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
		elements = new WvWTimeTableElement[element_count];
		for (int i = 0; i < element_count; i++)
		{
			dis.seekElementAt(i);
			WvWTimeTableElement element = elements[i] = new WvWTimeTableElement();
			element.id = dis.readInt();
			element.StartDate = ReadDate(dis.readUtf8Len1(), System.DateTime.MinValue);
			element.EndDate = ReadDate(dis.readUtf8Len1(), System.DateTime.MaxValue);
		}
		return true;
	}

	/// <summary>An unreadable or empty date leaves that side of the period open.</summary>
	private static System.DateTime ReadDate(string text, System.DateTime empty)
	{
		System.DateTime date;
		return System.DateTime.TryParse(text, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out date) ? date : empty;
	}

	/// <summary>
	/// The period that now falls in (from StartDate up to, not including, EndDate); null when none.
	/// </summary>
	public WvWTimeTableElement FindPeriod(System.DateTime now)
	{
		return elements == null ? null : System.Array.Find(elements, element => element.StartDate <= now && now < element.EndDate);
	}

	/// <summary>
	/// The earliest period that starts after now; null when none is left.
	/// </summary>
	public WvWTimeTableElement FindPeriodNext(System.DateTime now)
	{
		WvWTimeTableElement next = null;
		if (elements != null)
		{
			foreach (WvWTimeTableElement element in elements)
			{
				if (element.StartDate > now && (next == null || element.StartDate < next.StartDate))
				{
					next = element;
				}
			}
		}
		return next;
	}

	public void Dispose()
	{
		elements = null;
		element_count = 0;
	}
}
