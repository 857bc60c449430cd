/// <summary>
/// Decodes the room layout. An int count gives the number of placed items, and each item holds a
/// unique id, a float position, a direction, a parent item id, an attach point and an item number.
/// An optional second pass adds two client position ints to every item.
/// </summary>
public class GuildRoomHouseLayoutGetResponsePacket : ResponsePacket {
	/* public Member Functions */
	public GuildRoomHouseLayoutGetResponsePacket(){
	}

	/* public Member Variables */
	public GuildRoomLayoutInfo[] info = new GuildRoomLayoutInfo[0];

	public override bool ReadResponse(BinaryInputStream response) {
		int num = response.ReadInt();
		this.info = new GuildRoomLayoutInfo[num];
		for (int i = 0; i < num; i++) {
			this.info[i].item_unique_id = response.ReadLongLong();
			// Each axis is read with ReadJavaFloat, in the order x, y, z.
			this.info[i].position.x = response.ReadJavaFloat();
			this.info[i].position.y = response.ReadJavaFloat();
			this.info[i].position.z = response.ReadJavaFloat();
			this.info[i].direction = response.ReadInt();
			this.info[i].parent_item_id = response.ReadLongLong();
			this.info[i].attach_point = response.ReadInt();
			this.info[i].item_no = response.ReadInt();
		}
		// The client position pairs form a separate column after all main records. The column is
		// read for all num entries only if data remains; otherwise both values stay zero.
		if (!response.EndOfStream()) {
			for (int j = 0; j < num; j++) {
				this.info[j].client_position_1 = response.ReadInt();
				this.info[j].client_position_2 = response.ReadInt();
			}
		}
		return true;
	}
}
