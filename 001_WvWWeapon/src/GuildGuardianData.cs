/*
 * Loads the guild guardian table. create drops any earlier rows, reads the header and a row count,
 * then reads each row's monster number, a byte-counted list of the items it takes with their
 * amounts, its name and its id. Callers read the rows through elements.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Table of GuildGuardianElement rows, one a record, read by seekElementAt; rows are looked up by mob_no.
/// </summary>
public class GuildGuardianData
{
	public int element_count;
	public GuildGuardianElement[] elements;

	public GuildGuardianData()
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
		elements = new GuildGuardianElement[element_count];
		for (int i = 0; i < element_count; i++)
		{
			dis.seekElementAt(i);
			GuildGuardianElement element = elements[i] = new GuildGuardianElement();
			element.mob_no = dis.readInt();
			// A one-byte count, then that many pairs of item number and amount; a count of 0
			// leaves an empty array.
			element.items = new GuildGuardianElement.DeliverItem[dis.readByte()];
			for (int j = 0; j < element.items.Length; j++)
			{
				element.items[j] = new GuildGuardianElement.DeliverItem();
				element.items[j].no = dis.readInt();
				element.items[j].amount = dis.readInt();
			}
			element.name = dis.readUtf8Len1();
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
