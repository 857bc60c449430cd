/*
 * Loads avatar parts from a binary table into an array. create empties the array through dispose,
 * reads the header and the row count, then calls seekElementAt with each row index before reading
 * that row. Callers read elements directly; it is null before create has run and again after
 * dispose.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// The avatar parts, one a record, read by seekElementAt: number, name and model path.
/// </summary>
public class AvatarSymbolData
{
	public int element_count;
	public AvatarSymbolElement[] elements;

	public AvatarSymbolData()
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
		elements = new AvatarSymbolElement[element_count];
		for (int i = 0; i < element_count; i++)
		{
			dis.seekElementAt(i);
			AvatarSymbolElement element = elements[i] = new AvatarSymbolElement();
			element.id = dis.readInt();
			element.name = dis.readUtf8Len1();
			element.path = dis.readUtf8Len1();
		}
		return true;
	}

	public void dispose()
	{
		elements = null;
		element_count = 0;
	}
}
