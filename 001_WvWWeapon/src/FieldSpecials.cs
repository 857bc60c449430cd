/*
 * Create turns a special fields table into a list of FieldSpecialInfo, and the Find overloads pick
 * the first entry in such a list by use, or by use and field number, giving null when none
 * matches.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reads the special fields table (rows of use, field number, x, y, z) and finds a field by use.
/// </summary>
public static class FieldSpecials
{
	public static List<FieldSpecialInfo> datLists = new List<FieldSpecialInfo>();

	public static List<FieldSpecialInfo> Create(byte[] bytes)
	{
		List<FieldSpecialInfo> list = new List<FieldSpecialInfo>();
		FileDataInputStream dis = new FileDataInputStream(new ByteArrayInputStream(bytes, bytes.Length));
		dis.readHeader();
		int count = dis.readInt();
		for (int i = 0; i < count; i++)
		{
			// seekElementAt builds its row offsets on the first call, so it needs the count from
			// readInt first.
			dis.seekElementAt(i);
			FieldSpecialInfo info = new FieldSpecialInfo();
			// The stored int is cast straight to the enum, so a number outside FieldSpecialType
			// stays as an unnamed value.
			info.type = (FieldSpecialInfo.FieldSpecialType)dis.readInt();
			info.fieldId = dis.readInt();
			info.pos = new Vector3(dis.readFloat(), dis.readFloat(), dis.readFloat());
			list.Add(info);
		}
		return list;
	}

	public static FieldSpecialInfo? Find(List<FieldSpecialInfo> list, FieldSpecialInfo.FieldSpecialType type)
	{
		int index = list.FindIndex(info => info.type == type);
		// With FindIndex, a missing entry gives null rather than a default struct whose type is
		// the first enum value.
		return index >= 0 ? list[index] : (FieldSpecialInfo?)null;
	}

	public static FieldSpecialInfo? Find(List<FieldSpecialInfo> list, FieldSpecialInfo.FieldSpecialType type, int fieldId)
	{
		int index = list.FindIndex(info => info.type == type && info.fieldId == fieldId);
		return index >= 0 ? list[index] : (FieldSpecialInfo?)null;
	}
}
