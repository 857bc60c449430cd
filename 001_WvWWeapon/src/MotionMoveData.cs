using System.Collections.Generic;

/// <summary>
/// Moves of the motions, several a motion, looked up by the motion's animation name.
/// </summary>
public class MotionMoveData
{
	public MotionMoveElement[] elements;

	/// <summary>
	/// Reads the table; owner names the reader for the log.
	/// </summary>
	public static MotionMoveData CreateDataTable(byte[] bytes, string owner)
	{
		MotionMoveData data = new MotionMoveData();
		FileDataInputStream dis = new FileDataInputStream(new ByteArrayInputStream(bytes, bytes.Length));
		dis.readHeader();
		int count = dis.readInt();
		data.elements = new MotionMoveElement[count];
		for (int i = 0; i < count; i++)
		{
			dis.seekElementAt(i);
			MotionMoveElement element = data.elements[i] = new MotionMoveElement();
			element.mot_anim_name = dis.readUtf8Len1();
			element.move_start_time = dis.readFloat();
			element.move_move_time = dis.readFloat();
			element.move_speed = dis.readFloat();
			element.move_horizontal_angle = dis.readFloat();
			element.move_vertical_angle = dis.readFloat();
		}
		return data;
	}

	public List<MotionMoveElement> FindAll(string mot_anim_name)
	{
		List<MotionMoveElement> list = new List<MotionMoveElement>();
		if (elements != null)
		{
			foreach (MotionMoveElement element in elements)
			{
				if (element.mot_anim_name == mot_anim_name)
				{
					list.Add(element);
				}
			}
		}
		return list;
	}
}
