using System;
using System.Collections.Generic;

/// <summary>
/// Table of avatar outfit sets, read by seekElementAt from one record a set member; sets are looked up by the items they hold.
/// </summary>
public class ItemAvatarSetsData
{
	public int element_count;
	public ItemAvatarSetsElement[] elements;

	public ItemAvatarSetsData()
	{
		element_count = 0;
		elements = null;
	}

	public bool create(byte[] bytes, int size)
	{
		ByteArrayInputStream bais = new ByteArrayInputStream(bytes, size);
		return create(bais);
	}

	/// <summary>
	/// Reads the table's rows, one a set member (item number, sub-kind, set number, slot, kind,
	/// sex, set name, composite flag), and gathers them into one element a set number, in the
	/// order the sets first appear; a member whose slot is outside the set is left out.
	/// </summary>
	public bool create(InputStream ist)
	{
		dispose();
		FileDataInputStream dis = new FileDataInputStream(ist);
		short version;
		dis.readHeader(out version);
		int row_count = dis.readInt();
		List<ItemAvatarSetsElement> sets = new List<ItemAvatarSetsElement>();
		Dictionary<int, ItemAvatarSetsElement> bySetNo = new Dictionary<int, ItemAvatarSetsElement>();
		for (int i = 0; i < row_count; i++)
		{
			dis.seekElementAt(i);
			int itemNo = dis.readInt();
			dis.readInt();
			int setNo = dis.readInt();
			int slot = dis.readInt();
			dis.readInt();
			dis.readInt();
			string setName = dis.readUtf8Len1();
			dis.readBool();
			ItemAvatarSetsElement element;
			if (!bySetNo.TryGetValue(setNo, out element))
			{
				element = new ItemAvatarSetsElement();
				element.index = setNo;
				element.setName = setName;
				bySetNo.Add(setNo, element);
				sets.Add(element);
			}
			if (slot >= 0 && slot < ItemAvatarSetsElement.ITEM_NO_MAX)
			{
				element.itemNo[slot] = itemNo;
			}
		}
		elements = sets.ToArray();
		element_count = elements.Length;
		return true;
	}

	/// <summary>
	/// The sets that hold itemNo in any slot, in table order; empty when none does.
	/// </summary>
	public ItemAvatarSetsElement[] FindFromItemNoArray(int itemNo)
	{
		List<ItemAvatarSetsElement> found = new List<ItemAvatarSetsElement>();
		if (elements != null)
		{
			foreach (ItemAvatarSetsElement element in elements)
			{
				if (Array.IndexOf(element.itemNo, itemNo) >= 0)
				{
					found.Add(element);
				}
			}
		}
		return found.ToArray();
	}

	public void dispose()
	{
		elements = null;
		element_count = 0;
	}
}
