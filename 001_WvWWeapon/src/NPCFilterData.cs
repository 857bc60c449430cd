using System.Collections.Generic;

/// <summary>
/// When an NPC shows: the WvW rank, reincarnation count and level ranges it needs. An NPC with no
/// row always shows.
/// </summary>
public class NPCFilterData
{
	public List<NPCFilterElement> elements = new List<NPCFilterElement>();

	public bool create(byte[] bytes, int size)
	{
		Dispose();
		FileDataInputStream dis = new FileDataInputStream(new ByteArrayInputStream(bytes, size));
		dis.readHeader();
		int count = dis.readInt();
		for (int i = 0; i < count; i++)
		{
			dis.seekElementAt(i);
			NPCFilterElement element = new NPCFilterElement();
			element.npc_id = dis.readInt();
			element.wvw_rank.lower_limit = dis.readInt();
			element.wvw_rank.upper_limit = dis.readInt();
			element.reincarnation.lower_limit = dis.readInt();
			element.reincarnation.upper_limit = dis.readInt();
			element.level.lower_limit = dis.readInt();
			element.level.upper_limit = dis.readInt();
			elements.Add(element);
		}
		return true;
	}

	public bool IsDisplay(int npc_id, int wvw_rank, int reincarnation, int level)
	{
		NPCFilterElement element = elements.Find(e => e.npc_id == npc_id);
		return element == null || element.IsDisplay(wvw_rank, reincarnation, level);
	}

	public void Dispose()
	{
		elements.Clear();
	}
}
