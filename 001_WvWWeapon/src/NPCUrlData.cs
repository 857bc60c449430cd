/*
 * Loads a table that maps shop numbers to URL strings from a binary stream, and looks a URL up by
 * shop number. create first clears any earlier table, then reads a header and a count, and seeks
 * to each element before reading its two fields. Find scans linearly and returns the first match.
 */
using Torrelix;
using UnityEngine;

public class NPCUrlData
{
	public int element_count;

	public NPCUrlElement[] elements;

	public NPCUrlData()
	{
		this.element_count = 0;
		this.elements = null;
	}

	public bool create(byte[] bytes, int size)
	{
		ByteArrayInputStream bis = new ByteArrayInputStream(bytes, size);
		if (bis == null)
		{
			return false;
		}
		bool result = this.create(bis);
		bis = null;
		return result;
	}

	public bool create(InputStream ist)
	{
		this.dispose();
		FileDataInputStream fileDataInputStream = new FileDataInputStream(ist);
		short num;
		fileDataInputStream.readHeader(out num);
		this.element_count = fileDataInputStream.readInt();
		// With a count of zero or less the array stays null and the loop below does not run.
		if (this.element_count > 0)
		{
			this.elements = new NPCUrlElement[this.element_count];
		}
		for (int i = 0; i < this.element_count; i++)
		{
			fileDataInputStream.seekElementAt(i);
			this.elements[i].shopNo = fileDataInputStream.readInt();
			this.elements[i].url = fileDataInputStream.readUtf8Len1();
		}
		return true;
	}

	public void dispose()
	{
		if (this.elements != null)
		{
			for (int i = 0; i < this.element_count; i++)
			{
				this.elements[i].shopNo = 0;
				this.elements[i].url = null;
			}
			this.elements = null;
			this.element_count = 0;
		}
	}

	public string Find(int shopNo)
	{
		for (int i = 0; i < this.element_count; i++)
		{
			if (this.elements[i].shopNo == shopNo)
			{
				return this.elements[i].url;
			}
		}
		// null when no entry matches, which includes the case where create was never called.
		return null;
	}
}
