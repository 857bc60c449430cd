using System.Collections.Generic;

/// <summary>
/// Text added to the names of some items, by item number.
/// </summary>
public class AddSpecialTextToName
{
	public Dictionary<int, string> texts = new Dictionary<int, string>();

	public bool create(byte[] bytes, int size)
	{
		dispose();
		FileDataInputStream dis = new FileDataInputStream(new ByteArrayInputStream(bytes, size));
		dis.readHeader();
		int count = dis.readInt();
		for (int i = 0; i < count; i++)
		{
			dis.seekElementAt(i);
			int itemNo = dis.readInt();
			texts[itemNo] = dis.readUtf8Len1();
		}
		return true;
	}

	public void dispose()
	{
		texts.Clear();
	}
}
