/*
 * Loads the camera shake table and looks its rows up. create drops any old rows, reads the header
 * and the row count, then for each index seeks to that record and reads its ten fields in stored
 * order. Lookups return the first matching row, or null before any load.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Table of CameraShakeElement rows, one a record, read by seekElementAt; rows are looked up by linkedCameraShakeID.
/// </summary>
public class CameraShakeData
{
	public int element_count;
	public CameraShakeElement[] elements;

	public CameraShakeData()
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
		elements = new CameraShakeElement[element_count];
		for (int i = 0; i < element_count; i++)
		{
			// Every read after the seek must follow the record's stored field order, because a
			// reordered read shifts all later fields.
			dis.seekElementAt(i);
			CameraShakeElement element = elements[i] = new CameraShakeElement();
			element.linkedCameraShakeID = dis.readInt();
			element.value = dis.readInt();
			element.startTime = dis.readFloat();
			element.existTime = dis.readFloat();
			element.verticalAmp = dis.readFloat();
			element.verticalInterval = dis.readFloat();
			element.horizontalAmp = dis.readFloat();
			element.horizontalInterval = dis.readFloat();
			element.distance = dis.readFloat();
			element.linkedCameraZoomID = dis.readInt();
		}
		return true;
	}

	public CameraShakeElement find(int linkedCameraShakeID)
	{
		if (elements == null)
		{
			return null;
		}
		// Array.Find returns the first match in table order, so a repeated id yields its earliest
		// row, and it returns null when nothing matches.
		return Array.Find(elements, element => element.linkedCameraShakeID == linkedCameraShakeID);
	}

	public CameraShakeElement Find(Predicate<CameraShakeElement> match)
	{
		return elements == null ? null : Array.Find(elements, match);
	}

	public void Dispose()
	{
		elements = null;
		element_count = 0;
	}
}
