/*
 * Loads summon event rows from a binary master file. create empties the table with Dispose, reads
 * the header and a row count, then seeks to each row. For each row it reads the monster number, a
 * one-byte event type, the effect id and the effect scale. Find returns null while nothing is
 * loaded.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Table of SummonEventElement rows, one a record, read by seekElementAt; rows are looked up by effectId.
/// </summary>
public class SummonEventData
{
	public int element_count;
	public SummonEventElement[] elements;

	public SummonEventData()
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
		elements = new SummonEventElement[element_count];
		for (int i = 0; i < element_count; i++)
		{
			dis.seekElementAt(i);
			SummonEventElement element = elements[i] = new SummonEventElement();
			element.monsterNo = dis.readInt();
			// A byte outside the EventType members is still cast and kept as it is.
			element.eventType = (SummonEventElement.EventType)dis.readByte();
			element.effectId = dis.readUtf8Len1();
			element.effectScale = dis.readFloat();
		}
		return true;
	}

	public SummonEventElement Find(Predicate<SummonEventElement> match)
	{
		return elements == null ? null : Array.Find(elements, match);
	}

	public void Dispose()
	{
		elements = null;
		element_count = 0;
	}
}
