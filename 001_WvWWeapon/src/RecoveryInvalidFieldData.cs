/*
 * Loads a table of rows that each hold only an id, and finds rows in it. create(byte[], int) wraps
 * the bytes for create(InputStream), which clears the table, reads a header and a count, then
 * reads one id from each record in file order. find and Find return null while the table is
 * unloaded.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Table of RecoveryInvalidFieldElement rows, one a record, read by seekElementAt; rows are looked up by id.
/// </summary>
public class RecoveryInvalidFieldData
{
	public int element_count;
	public RecoveryInvalidFieldElement[] elements;

	public RecoveryInvalidFieldData()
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
		Dispose();
		FileDataInputStream dis = new FileDataInputStream(ist);
		short version;
		dis.readHeader(out version);
		element_count = dis.readInt();
		elements = new RecoveryInvalidFieldElement[element_count];
		for (int i = 0; i < element_count; i++)
		{
			dis.seekElementAt(i);
			RecoveryInvalidFieldElement element = elements[i] = new RecoveryInvalidFieldElement();
			element.id = dis.readInt();
		}
		return true;
	}

	public RecoveryInvalidFieldElement find(int id)
	{
		if (elements == null)
		{
			return null;
		}
		// Returns the first row with this id in file order, or null when no row has it.
		return Array.Find(elements, element => element.id == id);
	}

	public RecoveryInvalidFieldElement Find(Predicate<RecoveryInvalidFieldElement> match)
	{
		return elements == null ? null : Array.Find(elements, match);
	}

	public void Dispose()
	{
		elements = null;
		element_count = 0;
	}
}
