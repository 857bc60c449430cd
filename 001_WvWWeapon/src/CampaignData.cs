/*
 * Loads the campaign table and finds campaigns by id. create clears old rows, reads the header and
 * count, then seeks to each record and reads its id and seven strings. find and Find return the
 * first match in table order, or null before loading.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Table of CampaignElement rows, one a record, read by seekElementAt; rows are looked up by id.
/// </summary>
public class CampaignData
{
	public int element_count;
	public CampaignElement[] elements;

	public CampaignData()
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
		elements = new CampaignElement[element_count];
		for (int i = 0; i < element_count; i++)
		{
			dis.seekElementAt(i);
			CampaignElement element = elements[i] = new CampaignElement();
			element.id = dis.readInt();
			element.name = dis.readUtf8Len1();
			// The date fields are kept as the text that was read, and nothing in this loader
			// parses them.
			element.endTutorialCleardDate = dis.readUtf8Len1();
			element.startTutorialCleardDate = dis.readUtf8Len1();
			element.url = dis.readUtf8Len1();
			element.description = dis.readUtf8Len1();
			element.startDate = dis.readUtf8Len1();
			element.endDate = dis.readUtf8Len1();
		}
		return true;
	}

	public CampaignElement find(int id)
	{
		if (elements == null)
		{
			return null;
		}
		// On a repeated id the earliest row wins, and Find takes any predicate instead.
		return Array.Find(elements, element => element.id == id);
	}

	public CampaignElement Find(Predicate<CampaignElement> match)
	{
		return elements == null ? null : Array.Find(elements, match);
	}

	public void Dispose()
	{
		elements = null;
		element_count = 0;
	}
}
