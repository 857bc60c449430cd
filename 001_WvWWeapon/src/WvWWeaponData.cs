using System;
using System.Collections.Generic;

/// <summary>
/// Table of WvWWeaponElement rows, one a record, read by seekElementAt; rows are looked up by id.
/// </summary>
public class WvWWeaponData
{
	public int element_count;
	public WvWWeaponElement[] elements;

	public WvWWeaponData()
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
		elements = new WvWWeaponElement[element_count];
		for (int i = 0; i < element_count; i++)
		{
			dis.seekElementAt(i);
			WvWWeaponElement element = elements[i] = new WvWWeaponElement();
			element.id = dis.readInt();
			element.minCameraDistance = dis.readFloat();
			element.maxCameraDistance = dis.readFloat();
			element.defaultCameraDistance = dis.readFloat();
		}
		return true;
	}

	public void Dispose()
	{
		elements = null;
		element_count = 0;
	}
}
