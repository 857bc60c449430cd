using System;
using System.Collections.Generic;

/// <summary>
/// Table of FurniturePlacementElement rows, one a record, read by seekElementAt; rows are looked up by id.
/// </summary>
public class FurniturePlacementData
{
	public int element_count;
	public FurniturePlacementElement[] elements;

	public FurniturePlacementData()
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
		elements = new FurniturePlacementElement[element_count];
		for (int i = 0; i < element_count; i++)
		{
			dis.seekElementAt(i);
			FurniturePlacementElement element = elements[i] = new FurniturePlacementElement();
			element.id = dis.readInt();
			element.camera_position = dis.readInt();
			element.position = dis.readInt();
			element.camera_rotate_x = dis.readFloat();
		}
		return true;
	}

	public FurniturePlacementElement find(int id)
	{
		if (elements == null)
		{
			return null;
		}
		return Array.Find(elements, element => element.id == id);
	}

	public FurniturePlacementElement Find(Predicate<FurniturePlacementElement> match)
	{
		return elements == null ? null : Array.Find(elements, match);
	}

	public void dispose()
	{
		elements = null;
		element_count = 0;
	}
}
