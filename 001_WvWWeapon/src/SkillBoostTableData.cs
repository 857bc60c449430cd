using System;
using System.Collections.Generic;

/// <summary>
/// Table of SkillBoostTableElement rows, one a record, read by seekElementAt; rows are looked up by id.
/// </summary>
public class SkillBoostTableData
{
	public int element_count;
	public SkillBoostTableElement[] elements;

	public SkillBoostTableData()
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
		elements = new SkillBoostTableElement[element_count];
		for (int i = 0; i < element_count; i++)
		{
			dis.seekElementAt(i);
			SkillBoostTableElement element = elements[i] = new SkillBoostTableElement();
			element.id = dis.readInt();
			element.needJobExp = dis.readInt();
			element.effectTime = dis.readInt();
			element.coolTime = dis.readInt();
		}
		return true;
	}

	/// <summary>
	/// The row of setting number idx (the boost table the player chose), or null.
	/// </summary>
	public SkillBoostTableElement FindIdx(int idx)
	{
		return elements == null ? null : Array.Find(elements, element => element.id == idx);
	}

		public void Dispose()
	{
		elements = null;
		element_count = 0;
	}
}
