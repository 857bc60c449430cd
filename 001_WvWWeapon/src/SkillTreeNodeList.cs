using System.Collections.Generic;

/// <summary>
/// The skill tree of every job: rows of job number and skill item number, each joined to its
/// skill item row.
/// </summary>
public class SkillTreeNodeList : List<SkillTreeNodeElement>
{
	public bool create(byte[] bytes, int size, SkillItemData skillItemData)
	{
		Clear();
		FileDataInputStream dis = new FileDataInputStream(new ByteArrayInputStream(bytes, size));
		dis.readHeader();
		int count = dis.readInt();
		for (int i = 0; i < count; i++)
		{
			dis.seekElementAt(i);
			SkillTreeNodeElement element = new SkillTreeNodeElement();
			element.jobNo = dis.readInt();
			element.skillItemNo = dis.readInt();
			element.skillItem = skillItemData.find(element.skillItemNo);
			Add(element);
		}
		return true;
	}
}
