using System;
using System.Collections.Generic;

/// <summary>
/// Table of ItemAvatarSetsElement rows, one a record, read by seekElementAt; rows are looked up by itemNo.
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

	public bool create(InputStream ist)
	{
		dispose();
		FileDataInputStream dis = new FileDataInputStream(ist);
		short version;
		dis.readHeader(out version);
		element_count = dis.readInt();
		elements = new ItemAvatarSetsElement[element_count];
		for (int i = 0; i < element_count; i++)
		{
			dis.seekElementAt(i);
			ItemAvatarSetsElement element = elements[i] = new ItemAvatarSetsElement();
			element.itemNo = dis.readInt();
			element.itemsubKind = dis.readInt();
			element.setData = dis.readInt();
			element.index = dis.readInt();
			element.itemKind = dis.readInt();
			element.gender = dis.readInt();
			element.setName = dis.readUtf8Len1();
			element.isCompositeArmor = dis.readBool();
		}
		return true;
	}

	public void dispose()
	{
		elements = null;
		element_count = 0;
	}
}
