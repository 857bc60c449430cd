using System;
using System.Collections.Generic;

/// <summary>
/// Table of GuildStyleLevelElement rows, one a record, read by seekElementAt; rows are looked up by id.
/// </summary>
public class GuildStyleLevelData
{
	public int element_count;
	public GuildStyleLevelElement[] elements;

	public GuildStyleLevelData()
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
		elements = new GuildStyleLevelElement[element_count];
		for (int i = 0; i < element_count; i++)
		{
			dis.seekElementAt(i);
			GuildStyleLevelElement element = elements[i] = new GuildStyleLevelElement();
			element.id = dis.readInt();
			element.style_no = dis.readInt();
			element.style_lv = dis.readInt();
			element.exp = dis.readInt();
			element.effect_bonus1 = dis.readInt();
			element.effect_bonus2 = dis.readInt();
		}
		return true;
	}

	public GuildStyleLevelElement find(int id)
	{
		if (elements == null)
		{
			return null;
		}
		return Array.Find(elements, element => element.id == id);
	}

	/// <summary>The level row a hall (style_no) has reached with the given experience: the highest row whose exp it reaches, or null.</summary>
	public GuildStyleLevelElement find(int style_no, int exp)
	{
		int nowExp;
		int nextExp;
		return find(style_no, exp, out nowExp, out nextExp);
	}

	/// <summary>
	/// As find(style_no, exp), also giving the experience now held and the experience the next
	/// level needs; each is -1 where there is no row (no level reached, or the top level).
	/// </summary>
	public GuildStyleLevelElement find(int style_no, int exp, out int nowExp, out int nextExp)
	{
		GuildStyleLevelElement reached = null;
		GuildStyleLevelElement next = null;
		if (elements != null)
		{
			foreach (GuildStyleLevelElement element in elements)
			{
				if (element.style_no != style_no)
				{
					continue;
				}
				if (element.exp <= exp)
				{
					if (reached == null || element.exp > reached.exp)
					{
						reached = element;
					}
				}
				else if (next == null || element.exp < next.exp)
				{
					next = element;
				}
			}
		}
		nowExp = reached != null ? exp : -1;
		nextExp = next != null ? next.exp : -1;
		return reached;
	}

	public GuildStyleLevelElement Find(Predicate<GuildStyleLevelElement> match)
	{
		return elements == null ? null : Array.Find(elements, match);
	}

	public void Dispose()
	{
		elements = null;
		element_count = 0;
	}
}
