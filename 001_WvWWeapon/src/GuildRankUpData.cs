using System;
using System.Collections.Generic;

/// <summary>
/// Table of GuildRankUpElement rows, one a record, read by seekElementAt; rows are looked up by id.
/// </summary>
public class GuildRankUpData
{
	public int element_count;
	public GuildRankUpElement[] elements;

	public GuildRankUpData()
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
		elements = new GuildRankUpElement[element_count];
		for (int i = 0; i < element_count; i++)
		{
			dis.seekElementAt(i);
			GuildRankUpElement element = elements[i] = new GuildRankUpElement();
			element.id = dis.readInt();
			element.guild_lv = dis.readInt();
			element.wording = dis.readUtf8Len1();
			element.skill_nos = new int[dis.readByte()];
			for (int j = 0; j < element.skill_nos.Length; j++)
			{
				element.skill_nos[j] = dis.readInt();
			}
		}
		return true;
	}

	/// <summary>
	/// The wording key and the unlocked skills of guild level lv; both are left as they are when
	/// the table has no row for that level.
	/// </summary>
	public void find_WordingInfo(int lv, ref string wording, ref int[] skill_nos)
	{
		GuildRankUpElement row = elements == null ? null : System.Array.Find(elements, element => element.guild_lv == lv);
		if (row != null)
		{
			wording = row.wording;
			skill_nos = row.skill_nos;
		}
	}

	public void Dispose()
	{
		elements = null;
		element_count = 0;
	}
}
