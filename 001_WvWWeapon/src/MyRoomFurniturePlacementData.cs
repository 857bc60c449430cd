using System;
using System.Collections.Generic;

/// <summary>
/// Table of MyRoomFurniturePlacementElement rows, one a record, read by seekElementAt; rows are the ceiling and wall slots of each room size.
/// </summary>
public class MyRoomFurniturePlacementData
{
	public int element_count;
	public MyRoomFurniturePlacementElement[] elements;

	public MyRoomFurniturePlacementData()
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
		elements = new MyRoomFurniturePlacementElement[element_count];
		for (int i = 0; i < element_count; i++)
		{
			dis.seekElementAt(i);
			MyRoomFurniturePlacementElement element = elements[i] = new MyRoomFurniturePlacementElement();
			element.id = dis.readInt();
			element.room_size_id = dis.readInt();
			element.type = dis.readByte();
			element.placement_no = dis.readInt();
			element.camera_position = new UnityEngine.Vector3(dis.readFloat(), dis.readFloat(), dis.readFloat());
			element.camera_rotate_x = dis.readFloat();
			element.position = new UnityEngine.Vector3(dis.readFloat(), dis.readFloat(), dis.readFloat());
			element.angle = dis.readFloat();
		}
		return true;
	}

	/// <summary>
	/// Slot placement_no of the given type in rooms of size room_size_id.
	/// </summary>
	public MyRoomFurniturePlacementElement Find(int room_size_id, int placement_no, int type)
	{
		return elements == null ? null : Array.Find(elements, e => e.room_size_id == room_size_id && e.placement_no == placement_no && e.type == type);
	}

	/// <summary>
	/// How many slots of the given type rooms of size room_size_id have.
	/// </summary>
	public int GetNumberPlaced(int room_size_id, int type)
	{
		return elements == null ? 0 : Array.FindAll(elements, e => e.room_size_id == room_size_id && e.type == type).Length;
	}

	public void Dispose()
	{
		elements = null;
		element_count = 0;
	}
}
