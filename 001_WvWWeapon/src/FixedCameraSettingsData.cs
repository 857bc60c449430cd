using System;
using System.Collections.Generic;

/// <summary>
/// Table of FixedCameraSettingsElement rows, one a record, read by seekElementAt; rows are looked up by id.
/// </summary>
public class FixedCameraSettingsData
{
	public int element_count;
	public FixedCameraSettingsElement[] elements;

	public FixedCameraSettingsData()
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
		elements = new FixedCameraSettingsElement[element_count];
		for (int i = 0; i < element_count; i++)
		{
			dis.seekElementAt(i);
			FixedCameraSettingsElement element = elements[i] = new FixedCameraSettingsElement();
			element.id = dis.readInt();
		}
		return true;
	}

	public void dispose()
	{
		elements = null;
		element_count = 0;
	}
}
