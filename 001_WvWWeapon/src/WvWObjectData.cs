using System;
using System.Collections.Generic;

/// <summary>
/// Table of WvWObjectElement rows, one a record, read by seekElementAt; rows are looked up by id.
/// </summary>
public class WvWObjectData
{
	public int element_count;
	public WvWObjectElement[] elements;

	public WvWObjectData()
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
		Clear();
		FileDataInputStream dis = new FileDataInputStream(ist);
		short version;
		dis.readHeader(out version);
		element_count = dis.readInt();
		elements = new WvWObjectElement[element_count];
		for (int i = 0; i < element_count; i++)
		{
			dis.seekElementAt(i);
			WvWObjectElement element = elements[i] = new WvWObjectElement();
			element.id = dis.readInt();
			element.pos = dis.readInt();
			element.addAttr = dis.readInt();
			element.isInstallationWeapon = dis.readBool();
			element.mobNos = new int[] { dis.readInt(), dis.readInt() };
			element.rot = dis.readFloat();
			element.passFlg = dis.readBool();
			element.fieldNo = dis.readInt();
			element.isObelisk = dis.readBool();
		}
		return true;
	}

	public WvWObjectElement FindByID(int id)
	{
		if (elements == null)
		{
			return null;
		}
		return Array.Find(elements, element => element.id == id);
	}

	/// <summary>
	/// The obelisk standing on the field; null when the field has none.
	/// </summary>
	public WvWObjectElement FindObeliskByFieldID(int fieldNo)
	{
		return elements == null ? null : Array.Find(elements, element => element.isObelisk && element.fieldNo == fieldNo);
	}

	/// <summary>
	/// Whether a row has this id (the monster number of the object).
	/// </summary>
	public bool ContainsKey(int id)
	{
		return FindByID(id) != null;
	}

	public void Clear()
	{
		elements = null;
		element_count = 0;
	}
}
