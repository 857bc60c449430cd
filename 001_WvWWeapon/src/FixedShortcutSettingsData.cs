/*
 * Loads a table whose rows carry only an id, and finds rows by id or by a predicate. create drops
 * any earlier rows through Dispose, then reads the header, the count and each row at its offset.
 * Both lookups return null before create, after Dispose, or when no row matches.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Table of FixedShortcutSettingsElement rows, one a record, read by seekElementAt; rows are looked up by id.
/// </summary>
public class FixedShortcutSettingsData
{
	public int element_count;
	public FixedShortcutSettingsElement[] elements;

	public FixedShortcutSettingsData()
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
		// Because the old rows are dropped first, a read that throws partway leaves the table
		// empty rather than stale.
		Dispose();
		FileDataInputStream dis = new FileDataInputStream(ist);
		short version;
		dis.readHeader(out version);
		element_count = dis.readInt();
		elements = new FixedShortcutSettingsElement[element_count];
		for (int i = 0; i < element_count; i++)
		{
			dis.seekElementAt(i);
			FixedShortcutSettingsElement element = elements[i] = new FixedShortcutSettingsElement();
			element.id = dis.readInt();
		}
		return true;
	}

	public FixedShortcutSettingsElement GetData(int id)
	{
		if (elements == null)
		{
			return null;
		}
		return Array.Find(elements, element => element.id == id);
	}

	public FixedShortcutSettingsElement Find(Predicate<FixedShortcutSettingsElement> match)
	{
		return elements == null ? null : Array.Find(elements, match);
	}

	public void Dispose()
	{
		elements = null;
		element_count = 0;
	}
}
