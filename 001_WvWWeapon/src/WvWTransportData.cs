using System;
using System.Collections.Generic;

/// <summary>
/// Table of WvWTransportElement rows, one a record, read by seekElementAt; rows are looked up by id.
/// </summary>
public class WvWTransportData
{
	public int element_count;
	public WvWTransportElement[] elements;

	public WvWTransportData()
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
		elements = new WvWTransportElement[element_count];
		for (int i = 0; i < element_count; i++)
		{
			dis.seekElementAt(i);
			WvWTransportElement element = elements[i] = new WvWTransportElement();
			element.id = dis.readInt();
			element.field_no = dis.readInt();
			element.trans_field = dis.readInt();
			element.cost = dis.readInt();
			element.transport_menu_enable = dis.readBool();
		}
		return true;
	}

	/// <summary>
	/// The transports offered on a field.
	/// </summary>
	public WvWTransportElement[] find_list(int field_no)
	{
		return elements == null ? new WvWTransportElement[0] : Array.FindAll(elements, element => element.field_no == field_no);
	}

	public void Clear()
	{
		elements = null;
		element_count = 0;
	}
}
