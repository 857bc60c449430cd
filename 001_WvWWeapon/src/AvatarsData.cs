using System;
using System.Collections.Generic;

/// <summary>
/// Table of AvatarsElement rows, one a record, read by seekElementAt; rows are looked up by id.
/// </summary>
public class AvatarsData
{
	public int element_count;
	public AvatarsElement[] elements;

	public AvatarsData()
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
		elements = new AvatarsElement[element_count];
		for (int i = 0; i < element_count; i++)
		{
			dis.seekElementAt(i);
			AvatarsElement element = elements[i] = new AvatarsElement();
			element.id = dis.readInt();
			// The look is packed as in JobExampleAvatarData: sex as a byte, then thirteen ids.
			AvatarDisplay display = element.avatarDisplay = new AvatarDisplay();
			display.sex_no = dis.readByte();
			display.face_id_org = dis.readInt();
			display.body_color_id_org = dis.readInt();
			display.hair_id_org = dis.readInt();
			display.hair_color_id_org = dis.readInt();
			display.head_id_org = dis.readInt();
			display.tops_id_org = dis.readInt();
			display.bottoms_id_org = dis.readInt();
			display.rightweapon_id_org = dis.readInt();
			display.leftweapon_id_org = dis.readInt();
			display.acce1_id_org = dis.readInt();
			display.acce2_id_org = dis.readInt();
			display.acce3_id_org = dis.readInt();
			display.acce4_id_org = dis.readInt();
			display.SetFromIds();
		}
		return true;
	}

	public void Dispose()
	{
		elements = null;
		element_count = 0;
	}
}
