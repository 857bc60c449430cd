using System;
using System.Collections.Generic;

/// <summary>
/// Table of FurniturePlacementElement rows, one a record, read by seekElementAt; rows are the ceiling and wall slots of the guild room.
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
			element.category = dis.readByte();
			element.placement_no = dis.readInt();
			element.camera_position = new UnityEngine.Vector3(dis.readFloat(), dis.readFloat(), dis.readFloat());
			element.camera_rotate_x = dis.readFloat();
			element.position = new UnityEngine.Vector3(dis.readFloat(), dis.readFloat(), dis.readFloat());
			element.angle = dis.readFloat();
		}
		return true;
	}

	/// <summary>
	/// Slot placement_no of the given category.
	/// </summary>
	public FurniturePlacementElement Find(int placement_no, byte category)
	{
		return elements == null ? null : Array.Find(elements, e => e.placement_no == placement_no && e.category == category);
	}

	/// <summary>
	/// How many slots of the given category the guild room has.
	/// </summary>
	public int GetNumberPlaced(byte category)
	{
		return elements == null ? 0 : Array.FindAll(elements, e => e.category == category).Length;
	}

	public void dispose()
	{
		elements = null;
		element_count = 0;
	}
}
