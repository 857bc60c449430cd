/*
 * Reads a table of skill item ids into elements and answers whether a given id is on it. create
 * empties the list first, so loading again replaces the old ids instead of adding to them.
 */
using System.Collections.Generic;

/// <summary>
/// Skills whose cool time no reduction shortens.
/// </summary>
public class SkillCoolTimeReduceExcludeData
{
	public List<SkillCoolTimeReduceExcludeElement> elements = new List<SkillCoolTimeReduceExcludeElement>();

	public bool create(byte[] bytes, int size)
	{
		dispose();
		FileDataInputStream dis = new FileDataInputStream(new ByteArrayInputStream(bytes, size));
		dis.readHeader();
		int count = dis.readInt();
		for (int i = 0; i < count; i++)
		{
			dis.seekElementAt(i);
			SkillCoolTimeReduceExcludeElement element = new SkillCoolTimeReduceExcludeElement();
			element.skillItemID = dis.readInt();
			elements.Add(element);
		}
		return true;
	}

	/// <summary>
	/// Scans the list in order; an id stored twice still just answers true.
	/// </summary>
	public bool IsExcludeSkill(int skillItemID)
	{
		return elements.Exists(element => element.skillItemID == skillItemID);
	}

	public void dispose()
	{
		elements.Clear();
	}
}
