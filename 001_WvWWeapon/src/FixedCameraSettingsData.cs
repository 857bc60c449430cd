using System;
using System.Collections.Generic;

/// <summary>
/// Table of FixedCameraSettingsElement rows, one a record, read by seekElementAt; rows are looked up by id.
/// </summary>
public class FixedCameraSettingsData
{
	/// <summary>
	/// 走行速度の既定値 (a field with no row).
	/// </summary>
	public const float DEFAULT_RUN_SPEED = 4.9f;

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
			element.field_no = dis.readInt();
			element.distance = dis.readFloat();
			element.rotate_x_min = dis.readFloat();
			element.rotate_x_max = dis.readFloat();
			element.distance_min = dis.readFloat();
			element.distance_max = dis.readFloat();
			element.rotate_x = dis.readFloat();
			element.run_speed = dis.readFloat();
		}
		return true;
	}

	/// <summary>
	/// The first row that matches, or null.
	/// </summary>
	public FixedCameraSettingsElement ValueWhere(Predicate<FixedCameraSettingsElement> match)
	{
		return elements == null ? null : Array.Find(elements, match);
	}

	/// <summary>
	/// Whether the field has a fixed camera.
	/// </summary>
	public bool IsFixedCameraMap(int field_no)
	{
		return ValueWhere(x => x.field_no == field_no) != null;
	}

	/// <summary>
	/// The fixed camera of the field; the values are left as they are when it has none.
	/// </summary>
	public void GetFixedCameraSetting(int field_no, ref float distance, ref float rotate_x_min, ref float rotate_x_max, ref float distance_min, ref float distance_max, ref float rotate_x)
	{
		FixedCameraSettingsElement element = ValueWhere(x => x.field_no == field_no);
		if (element == null)
		{
			return;
		}
		distance = element.distance;
		rotate_x_min = element.rotate_x_min;
		rotate_x_max = element.rotate_x_max;
		distance_min = element.distance_min;
		distance_max = element.distance_max;
		rotate_x = element.rotate_x;
	}

	/// <summary>
	/// The run speed in the field: its row's, else DEFAULT_RUN_SPEED.
	/// </summary>
	public float GetRunBaseSpeed(int field_no)
	{
		FixedCameraSettingsElement element = ValueWhere(x => x.field_no == field_no);
		return element != null ? element.run_speed : DEFAULT_RUN_SPEED;
	}

	public void dispose()
	{
		elements = null;
		element_count = 0;
	}
}
