using System;
using System.Collections.Generic;

/// <summary>
/// Table of FieldPortalElement rows, one a record, read by seekElementAt; rows are looked up by to_field_no.
/// </summary>
public class FieldPortalData
{
	public int element_count;
	public FieldPortalElement[] elements;

	public FieldPortalData()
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
		elements = new FieldPortalElement[element_count];
		for (int i = 0; i < element_count; i++)
		{
			dis.seekElementAt(i);
			FieldPortalElement element = elements[i] = new FieldPortalElement();
			element.to_field_no = dis.readInt();
			element.to_spwan_no = dis.readInt();
			element.position = new UnityEngine.Vector3(dis.readFloat(), dis.readFloat(), dis.readFloat());
			element.portal_id = dis.readInt();
			element.field_no = dis.readInt();
			element.to_position = new UnityEngine.Vector3(dis.readFloat(), dis.readFloat(), dis.readFloat());
			element.dispEndDate = ReadDate(dis.readUtf8Len1(), System.DateTime.MaxValue);
			element.dispStartDate = ReadDate(dis.readUtf8Len1(), System.DateTime.MinValue);
			element.isDispTimeLimit = dis.readBool();
			element.effect_file_name = dis.readUtf8Len1();
			element.no_release_effect_file_name = dis.readUtf8Len1();
			element.collided_dist = dis.readFloat();
			element.unlock_quest_id1 = dis.readInt();
			element.unlock_quest_id2 = dis.readInt();
			element.disp_name_tall = dis.readFloat();
			element.disp_name = dis.readUtf8Len1();
			element.is_minimap_enable = dis.readBool();
			element.portal_effect = dis.readInt();
		}
		return true;
	}

	/// <summary>
	/// A date of the table ("yyyy/MM/dd HH:mm:ss" and the like); an empty or unreadable one gives
	/// empty, the open end of the display window.
	/// </summary>
	private static System.DateTime ReadDate(string text, System.DateTime empty)
	{
		System.DateTime date;
		return System.DateTime.TryParse(text, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out date) ? date : empty;
	}

	/// <summary>
	/// The effect files of the portals, both the released and the unreleased one, each once and
	/// in table order; empty names are skipped.
	/// </summary>
	public string[] GetEffectNameArray()
	{
		List<string> names = new List<string>();
		for (int i = 0; i < element_count; i++)
		{
			foreach (string name in new string[] { elements[i].effect_file_name, elements[i].no_release_effect_file_name })
			{
				if (!string.IsNullOrEmpty(name) && !names.Contains(name))
				{
					names.Add(name);
				}
			}
		}
		return names.ToArray();
	}

	/// <summary>
	/// The portal with that portal id, or null.
	/// </summary>
	public FieldPortalElement FindFromPortalId(int portal_id)
	{
		return elements == null ? null : Array.Find(elements, element => element.portal_id == portal_id);
	}

	/// <summary>
	/// The portals that stand in that field, in table order (empty when none).
	/// </summary>
	public List<FieldPortalElement> FindFieldIDList(int field_no)
	{
		return elements == null ? new List<FieldPortalElement>() : new List<FieldPortalElement>(Array.FindAll(elements, element => element.field_no == field_no));
	}

	public void dispose()
	{
		elements = null;
		element_count = 0;
	}
}
