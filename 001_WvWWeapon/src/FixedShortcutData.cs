using System;
using System.Collections.Generic;

/// <summary>
/// Table of FixedShortcutElement rows, one a record, read by seekElementAt; rows are looked up by id.
/// </summary>
public class FixedShortcutData
{
	public int element_count;
	public FixedShortcutElement[] elements;

	public FixedShortcutData()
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
		elements = new FixedShortcutElement[element_count];
		for (int i = 0; i < element_count; i++)
		{
			dis.seekElementAt(i);
			FixedShortcutElement element = elements[i] = new FixedShortcutElement();
			element.id = dis.readInt();
			element.index = dis.readInt();
			element.kind = dis.readInt();
			element.fixed_shortcut_no = dis.readInt();
		}
		return true;
	}

	/// <summary>
	/// Every slot of the table.
	/// </summary>
	public FixedShortcutElement[] GetElements()
	{
		return elements;
	}

	/// <summary>
	/// The slots of fixed shortcut set fixedShortcutNo; null when the set has none.
	/// </summary>
	public FixedShortcutElement[] GetElements(int fixedShortcutNo)
	{
		if (elements == null)
		{
			return null;
		}
		FixedShortcutElement[] found = Array.FindAll(elements, element => element.fixed_shortcut_no == fixedShortcutNo);
		return found.Length > 0 ? found : null;
	}

	public void Dispose()
	{
		elements = null;
		element_count = 0;
	}
}
