using System.Collections.Generic;

/// <summary>
/// Every motion of the motion packs, looked up by animation name; a pack read later replaces a
/// motion of the same name.
/// </summary>
public class MotionData
{
	public List<MotionElement> elements = new List<MotionElement>();

	private MotionMoveData moveData;

	/// <summary>
	/// Reads a motion pack (rows of animation name, prefab animation name, voice type, voice start,
	/// gravity off, full stop gravity) and adds it, each motion joined to its moves.
	/// </summary>
	public bool create(byte[] bytes, int size, MotionMoveData moveData)
	{
		this.moveData = moveData;
		Add(Read(bytes, size, moveData));
		return true;
	}

	public static List<MotionElement> Read(byte[] bytes, int size, MotionMoveData moveData)
	{
		List<MotionElement> list = new List<MotionElement>();
		FileDataInputStream dis = new FileDataInputStream(new ByteArrayInputStream(bytes, size));
		dis.readHeader();
		int count = dis.readInt();
		for (int i = 0; i < count; i++)
		{
			dis.seekElementAt(i);
			MotionElement element = new MotionElement();
			element.mot_anim_name = dis.readUtf8Len1();
			element.prefab_path_anim_name = dis.readUtf8Len1();
			element.voiceType = dis.readUtf8Len1();
			element.voiceStartTime = dis.readFloat();
			element.gravityDisable = dis.readBool();
			element.fullStopGravity = dis.readBool();
			if (moveData != null)
			{
				element.mot_move = moveData.FindAll(element.mot_anim_name);
			}
			list.Add(element);
		}
		return list;
	}

	public void Add(List<MotionElement> motions)
	{
		foreach (MotionElement motion in motions)
		{
			elements.RemoveAll(element => element.mot_anim_name == motion.mot_anim_name);
			elements.Add(motion);
		}
	}

	public MotionElement find(string mot_anim_name)
	{
		return elements.Find(element => element.mot_anim_name == mot_anim_name);
	}

	public void dispose()
	{
		elements.Clear();
		moveData = null;
	}
}
