/// <summary>
/// Words that chat and mail may not show, read like the banned names table.
/// </summary>
public class WordNGChatData
{
	public int element_count;
	public WordNGChatElement[] elements;

	public WordNGChatData()
	{
		this.element_count = 0;
		this.elements = null;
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
		dis.readHeader();
		element_count = dis.readInt();
		elements = new WordNGChatElement[element_count];
		for (int i = 0; i < element_count; ++i)
		{
			dis.seekElementAt(i);
			WordNGChatElement element = elements[i] = new WordNGChatElement();
			element.NGWord = dis.readUtf8Len1();
		}
		return true;
	}

	/// <summary>
	/// The text with every banned word in it turned into as many asterisks.
	/// </summary>
	public string changeString(string text)
	{
		for (int i = 0; i < element_count; ++i)
		{
			string word = elements[i].NGWord;
			if (!string.IsNullOrEmpty(word))
			{
				text = text.Replace(word, new string('*', word.Length));
			}
		}
		return text;
	}

	public void dispose()
	{
		this.elements = null;
		this.element_count = 0;
	}
}
