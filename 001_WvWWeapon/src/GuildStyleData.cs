/*
 * Loads the guild style master table from a byte buffer or any InputStream and finds rows by
 * style_no or by a predicate, each a linear search. create runs Dispose first, so a second load
 * replaces the table, and every lookup returns null while no table is loaded.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Table of GuildStyleElement rows, one a record, read by seekElementAt; rows are looked up by style_no.
/// </summary>
public class GuildStyleData
{
	public int element_count;
	public GuildStyleElement[] elements;

	public GuildStyleData()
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
		elements = new GuildStyleElement[element_count];
		for (int i = 0; i < element_count; i++)
		{
			dis.seekElementAt(i);
			GuildStyleElement element = elements[i] = new GuildStyleElement();
			element.style_no = dis.readInt();
			element.effect_value1 = dis.readInt();
			element.style_name = dis.readUtf8Len1();
			element.effect_value2 = dis.readInt();
			element.style_description = dis.readUtf8Len1();
			// The two unlock columns come straight after style_description and are written one by
			// one into unlock_info, first the style number, then the level.
			element.unlock_info.style_no = dis.readInt();
			element.unlock_info.style_lv = dis.readInt();
			element.base_cost = dis.readInt();
			element.min_day = dis.readInt();
			element.max_day = dis.readInt();
		}
		return true;
	}

	public GuildStyleElement find(int style_no)
	{
		if (elements == null)
		{
			return null;
		}
		// When style_no is duplicated, the first row in table order wins.
		return Array.Find(elements, element => element.style_no == style_no);
	}

	public GuildStyleElement Find(Predicate<GuildStyleElement> match)
	{
		return elements == null ? null : Array.Find(elements, match);
	}

	public void Dispose()
	{
		elements = null;
		element_count = 0;
	}
}
