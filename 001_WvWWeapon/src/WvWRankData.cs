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
			element.RankCondition = dis.readInt();
			element.DefeatPlayerCount = dis.readInt();
			element.DestroyCoreCount = dis.readInt();
			element.DestroyObeliskCount = dis.readInt();
			element.PlayTime = dis.readInt();
			element.CostCrystal = dis.readInt();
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

	/// <summary>
	/// The default rank, held before any other: the first row.
	/// </summary>
	public bool IsDefault(int rankId)
	{
		return elements != null && elements.Length > 0 && elements[0].RankId == rankId;
	}

	/// <summary>
	/// The row of the rank id, or the default rank's row when there is none.
	/// </summary>
	public WvWRankElement GetOrDefault(int rankId)
	{
		if (elements == null || elements.Length == 0)
		{
			return null;
		}
		return Array.Find(elements, element => element.RankId == rankId) ?? elements[0];
	}

	/// <summary>
	/// The rank after rankId in table order; the last rank (or an unknown id) has none: 0, no rank's id.
	/// </summary>
	public int GetNextRank(int rankId)
	{
		int index = elements == null ? -1 : Array.FindIndex(elements, element => element.RankId == rankId);
		return (index < 0 || index + 1 >= elements.Length) ? 0 : elements[index + 1].RankId;
	}

	/// <summary>
	/// Every rank but the default one, in table order.
	/// </summary>
	public WvWRankElement[] GetElementsExceptDetault()
	{
		if (elements == null || elements.Length == 0)
		{
			return new WvWRankElement[0];
		}
		WvWRankElement[] result = new WvWRankElement[elements.Length - 1];
		Array.Copy(elements, 1, result, 0, result.Length);
		return result;
	}

	public void Clear()
	{
		elements = null;
		element_count = 0;
	}
}
