using System;
using System.Collections.Generic;

/// <summary>
/// Table of GuardianLevelsElement rows, one a record, read by seekElementAt; rows are looked up by id.
/// </summary>
public class GuardianLevelsData
{
	public int element_count;
	public GuardianLevelsElement[] elements;

	public GuardianLevelsData()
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
		elements = new GuardianLevelsElement[element_count];
		for (int i = 0; i < element_count; i++)
		{
			dis.seekElementAt(i);
			GuardianLevelsElement element = elements[i] = new GuardianLevelsElement();
			element.id = dis.readInt();
			element.level = dis.readInt();
			element.point = dis.readInt();
			element.exp = dis.readInt();
		}
		return true;
	}

	public GuardianLevelsElement find(int id)
	{
		if (elements == null)
		{
			return null;
		}
		return Array.Find(elements, element => element.id == id);
	}

	/// <summary>The row of the given guardian level, or null past the top level.</summary>
	public GuardianLevelsElement findFromLevel(int level)
	{
		return elements == null ? null : Array.Find(elements, element => element.level == level);
	}

	/// <summary>The most status points any level gives: the cap of a guardian's raised stats.</summary>
	public int getMaxStatusPoint()
	{
		int max = 0;
		if (elements != null)
		{
			foreach (GuardianLevelsElement element in elements)
			{
				max = Math.Max(max, element.point);
			}
		}
		return max;
	}

	public GuardianLevelsElement Find(Predicate<GuardianLevelsElement> match)
	{
		return elements == null ? null : Array.Find(elements, match);
	}

	public void Dispose()
	{
		elements = null;
		element_count = 0;
	}
}
