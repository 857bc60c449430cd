/*
 * Loads tutorial movie rows from a binary table into an array and finds them by id or by a
 * predicate. create empties the table through dispose, reads the header and the row count, then
 * calls seekElementAt with each row index before reading that row. Both lookups return null before
 * create has run and after dispose.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Table of AppTutorialMovieElement rows, one a record, read by seekElementAt; rows are looked up by id.
/// </summary>
public class AppTutorialMovieData
{
	public int element_count;
	public AppTutorialMovieElement[] elements;

	public AppTutorialMovieData()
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
		elements = new AppTutorialMovieElement[element_count];
		for (int i = 0; i < element_count; i++)
		{
			dis.seekElementAt(i);
			AppTutorialMovieElement element = elements[i] = new AppTutorialMovieElement();
			element.id = dis.readInt();
			element.phenomenon = dis.readInt();
			element.expressionType = new int[dis.readByte()];
			for (int j = 0; j < element.expressionType.Length; j++)
			{
				element.expressionType[j] = dis.readInt();
			}
			// The expression strings have no count of their own: they take the length of
			// expressionType, so the two arrays stay index-aligned, one string per type.
			element.expression = new string[element.expressionType.Length];
			for (int j = 0; j < element.expression.Length; j++)
			{
				element.expression[j] = dis.readUtf8Len1();
			}
			element.notClear = dis.readInt();
			element.path = dis.readUtf8Len1();
			element.neglectLevel = dis.readInt();
		}
		return true;
	}

	public AppTutorialMovieElement find(int id)
	{
		if (elements == null)
		{
			return null;
		}
		// The first row with this id wins; the result is null when none matches.
		return Array.Find(elements, element => element.id == id);
	}

	public AppTutorialMovieElement Find(Predicate<AppTutorialMovieElement> match)
	{
		return elements == null ? null : Array.Find(elements, match);
	}

	public void dispose()
	{
		elements = null;
		element_count = 0;
	}
}
