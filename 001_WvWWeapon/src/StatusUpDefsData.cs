/*
 * Loads status-up rows from a binary master file and looks them up by id or by predicate. create
 * empties the table with dispose, reads the header and a row count, then seeks to each row. For
 * each row it reads id and short name, then the seven raises in the order Hp, Sp, Str, Vit, Int,
 * Men, Dex. Lookups return null while nothing is loaded.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Table of StatusUpDefsElement rows, one a record, read by seekElementAt; rows are looked up by id.
/// </summary>
public class StatusUpDefsData
{
	public int element_count;
	public StatusUpDefsElement[] elements;

	public StatusUpDefsData()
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
		elements = new StatusUpDefsElement[element_count];
		for (int i = 0; i < element_count; i++)
		{
			dis.seekElementAt(i);
			StatusUpDefsElement element = elements[i] = new StatusUpDefsElement();
			element.id = dis.readInt();
			element.shortname = dis.readUtf8Len1();
			element.Hp = dis.readInt();
			element.Sp = dis.readInt();
			element.Str = dis.readInt();
			element.Vit = dis.readInt();
			element.Int = dis.readInt();
			element.Men = dis.readInt();
			element.Dex = dis.readInt();
		}
		return true;
	}

	public StatusUpDefsElement findById(int id)
	{
		if (elements == null)
		{
			return null;
		}
		// Array.Find returns the first row with the id in file order, or null when none matches.
		return Array.Find(elements, element => element.id == id);
	}

	public StatusUpDefsElement Find(Predicate<StatusUpDefsElement> match)
	{
		return elements == null ? null : Array.Find(elements, match);
	}

	public void dispose()
	{
		elements = null;
		element_count = 0;
	}
}
