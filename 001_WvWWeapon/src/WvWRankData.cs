using System;
using System.Collections.Generic;

/// <summary>
/// Table of WvWRankElement rows, one a record, read by seekElementAt; rows are looked up by RankId.
/// </summary>
public class WvWRankData
{
	public int element_count;
	public WvWRankElement[] elements;

	public WvWRankData()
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
		Clear();
		FileDataInputStream dis = new FileDataInputStream(ist);
		short version;
		dis.readHeader(out version);
		element_count = dis.readInt();
		elements = new WvWRankElement[element_count];
		for (int i = 0; i < element_count; i++)
		{
			dis.seekElementAt(i);
			WvWRankElement element = elements[i] = new WvWRankElement();
			element.RankId = dis.readInt();
			element.Name = dis.readUtf8Len1();
		}
		return true;
	}

	/// <summary>
	/// Whether a row has this rank id.
	/// </summary>
	public bool IsExist(int rankId)
	{
		return elements != null && Array.Exists(elements, element => element.RankId == rankId);
	}

	public void Clear()
	{
		elements = null;
		element_count = 0;
	}
}
