/*
 * Loads custom NPC rows from a binary table and finds one by id. Create(byte[], int) wraps the
 * bytes for create(InputStream), which clears old rows and reads a header and a row count. It then
 * seeks to each row's offset and reads its fields in stored order: id, avatar look, weapon items,
 * a byte-counted list of motion type names, sheathing flags, pet and scale.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Table of CustomNPCElement rows, one a record, read by seekElementAt; rows are looked up by id.
/// </summary>
public class CustomNPCData
{
	public int element_count;
	public CustomNPCElement[] elements;

	public CustomNPCData()
	{
		element_count = 0;
		elements = null;
	}

	public bool Create(byte[] bytes, int size)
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
		elements = new CustomNPCElement[element_count];
		for (int i = 0; i < element_count; i++)
		{
			dis.seekElementAt(i);
			CustomNPCElement element = elements[i] = new CustomNPCElement();
			element.id = dis.readInt();
			element.avatar_display = new AvatarDisplay();
			element.avatar_display.sex_no = dis.readByte();
			// Each part id is written to both its working field and its _org field, so the two
			// start equal; the body and hair colour values fill only their _org fields.
			element.avatar_display.face_id_org = element.avatar_display.face_id = dis.readInt();
			element.avatar_display.body_color_id_org = dis.readInt();
			element.avatar_display.hair_id_org = element.avatar_display.hair_id = dis.readInt();
			element.avatar_display.hair_color_id_org = dis.readInt();
			element.avatar_display.head_id_org = element.avatar_display.head_id = dis.readInt();
			element.avatar_display.tops_id_org = element.avatar_display.tops_id = dis.readInt();
			element.avatar_display.bottoms_id_org = element.avatar_display.bottoms_id = dis.readInt();
			element.avatar_display.rightweapon_id_org = element.avatar_display.rightweapon_id = dis.readInt();
			element.avatar_display.leftweapon_id_org = element.avatar_display.leftweapon_id = dis.readInt();
			element.avatar_display.acce1_id_org = element.avatar_display.acce1_id = dis.readInt();
			element.avatar_display.acce2_id_org = element.avatar_display.acce2_id = dis.readInt();
			element.avatar_display.acce3_id_org = element.avatar_display.acce3_id = dis.readInt();
			element.avatar_display.acce4_id_org = element.avatar_display.acce4_id = dis.readInt();
			element.right_weapon_item = dis.readInt();
			element.left_weapon_item = dis.readInt();
			// The motion count comes first as one byte, then that many names follow; the loop must
			// consume all of them before the sheathing flags are read, or every later field
			// shifts.
			element.motion_types = new string[dis.readByte()];
			for (int j = 0; j < element.motion_types.Length; j++)
			{
				element.motion_types[j] = dis.readUtf8Len1();
			}
			element.is_sheathing_right_weapon = dis.readBool();
			element.is_sheathing_left_weapon = dis.readBool();
			element.pet_id = dis.readInt();
			element.add_character_scale = dis.readFloat();
		}
		return true;
	}

	public CustomNPCElement FindByID(int id)
	{
		if (elements == null)
		{
			return null;
		}
		// Array.Find gives the first row with this id, or null when none matches; an unloaded
		// table also gives null.
		return Array.Find(elements, element => element.id == id);
	}

	public void Dispose()
	{
		elements = null;
		element_count = 0;
	}
}
