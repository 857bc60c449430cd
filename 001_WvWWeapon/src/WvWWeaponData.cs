/*
 * Loads the world-vs-world weapon table from a binary data file into an array of rows, and finds a
 * row by its weapon id. create reads a header and a row count, then seeks to each record and reads
 * its fields in a fixed order. FindUniqueID scans that array from the start. create calls Dispose
 * first, so loading again replaces the table rather than adding to it.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Table of WvWWeaponElement rows, one a record, read by seekElementAt; rows are looked up by id.
/// </summary>
public class WvWWeaponData
{
	public int element_count;
	public WvWWeaponElement[] elements;

	public WvWWeaponData()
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
		elements = new WvWWeaponElement[element_count];
		for (int i = 0; i < element_count; i++)
		{
			// Each row is reached by seeking to its own record, so the reads below must match the
			// record layout in order and in type, or every later field shifts.
			dis.seekElementAt(i);
			WvWWeaponElement element = elements[i] = new WvWWeaponElement();
			element.id = dis.readInt();
			element.minCameraDistance = dis.readFloat();
			element.maxCameraDistance = dis.readFloat();
			element.defaultCameraDistance = dis.readFloat();
			element.minCameraHegiht = dis.readFloat();
			element.maxCameraHegiht = dis.readFloat();
			element.rotateXSpeed = dis.readFloat();
			element.rotateXLowerLimit = dis.readFloat();
			element.rotateXUpperLimit = dis.readFloat();
			element.rotateYSpeed = dis.readFloat();
			element.rotateYLowerLimit = dis.readFloat();
			element.rotateYUpperLimit = dis.readFloat();
			element.boardingEmotionID = dis.readInt();
			element.weaponSkillTableId = dis.readInt();
			// Exactly three monster numbers are read per row, in the order
			// WvWWeaponElement.GetMobNo indexes them.
			element.mob_nos = new int[] { dis.readInt(), dis.readInt(), dis.readInt() };
		}
		return true;
	}

	/// <summary>
	/// The row of this weapon id, or null.
	/// </summary>
	public WvWWeaponElement FindUniqueID(int uniqueID)
	{
		if (elements == null)
		{
			return null;
		}
		// Returns the first row whose id matches when ids repeat, and null when none matches.
		return Array.Find(elements, element => element.id == uniqueID);
	}

	public void Dispose()
	{
		elements = null;
		element_count = 0;
	}
}
