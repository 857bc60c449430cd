using System;
using System.Collections.Generic;

/// <summary>
/// Table of FieldObjectElement rows, one a record, read by seekElementAt; rows are looked up by quest_id.
/// </summary>
public class FieldObjectData
{
	public int element_count;
	public FieldObjectElement[] elements;

	public FieldObjectData()
	{
		element_count = 0;
		elements = null;
	}

	public bool Create(byte[] bytes, int size)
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
		elements = new FieldObjectElement[element_count];
		for (int i = 0; i < element_count; i++)
		{
			dis.seekElementAt(i);
			FieldObjectElement element = elements[i] = new FieldObjectElement();
			element.field_no = dis.readInt();
			element.quest_id = dis.readInt();
			element.quest_state = dis.readInt();
			element.position = new UnityEngine.Vector3(dis.readFloat(), dis.readFloat(), dis.readFloat());
			element.rotation = UnityEngine.Quaternion.Euler(dis.readFloat(), dis.readFloat(), dis.readFloat());
			element.resource_path = dis.readUtf8Len1();
			element.controller = dis.readInt();
			element.start_date = ReadDate(dis.readUtf8Len1(), DateTime.MinValue);
			element.end_date = ReadDate(dis.readUtf8Len1(), DateTime.MaxValue);
		}
		return true;
	}

	/// <summary>
	/// A date of the table ("yyyy/MM/dd HH:mm:ss" and the like); an empty or unreadable one gives
	/// empty, the open end of the display window.
	/// </summary>
	private static DateTime ReadDate(string text, DateTime empty)
	{
		DateTime date;
		return DateTime.TryParse(text, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out date) ? date : empty;
	}

	public List<FieldObjectElement> FindAll(Predicate<FieldObjectElement> match)
	{
		return elements == null ? new List<FieldObjectElement>() : new List<FieldObjectElement>(Array.FindAll(elements, match));
	}

	public void Dispose()
	{
		elements = null;
		element_count = 0;
	}
}
