/*
 * Loads the camera zoom table and looks its rows up, reading the same ten fields in the same order
 * as CameraShakeData but into CameraZoomElement. create clears old rows, reads the header and
 * count, then seeks to each record before reading it. Lookups give the first match, or null before
 * any load.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Table of CameraZoomElement rows, one a record, read by seekElementAt; rows are looked up by linkedCameraShakeID.
/// </summary>
public class CameraZoomData
{
	public int element_count;
	public CameraZoomElement[] elements;

	public CameraZoomData()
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
		// A count of zero leaves an empty array, so lookups return null rather than failing.
		elements = new CameraZoomElement[element_count];
		for (int i = 0; i < element_count; i++)
		{
			dis.seekElementAt(i);
			CameraZoomElement element = elements[i] = new CameraZoomElement();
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

	public CameraZoomElement find(int linkedCameraShakeID)
	{
		if (elements == null)
		{
			return null;
		}
		// Matches linkedCameraShakeID, not linkedCameraZoomID, and the earliest matching row wins.
		return Array.Find(elements, element => element.linkedCameraShakeID == linkedCameraShakeID);
	}

	public CameraZoomElement Find(Predicate<CameraZoomElement> match)
	{
		return elements == null ? null : Array.Find(elements, match);
	}

	public void Dispose()
	{
		elements = null;
		element_count = 0;
	}
}
