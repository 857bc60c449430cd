/// <summary>
/// Reads an int count, then that many pairs of item id and item count into info. A count of 0 gives
/// an empty array.
/// </summary>
public class GuildRoomMaterialInfoResponsePacket : ResponsePacket {
	/* public Member Functions */
	public GuildRoomMaterialInfoResponsePacket(){
	}

	/* public Member Variables */
	public GuildRoomMaterialInfo[] info = new GuildRoomMaterialInfo[0];

	public override bool ReadResponse(BinaryInputStream response) {
		int num = response.ReadInt();
		this.info = new GuildRoomMaterialInfo[num];
		for (int i = 0; i < num; i++) {
			this.info[i].item_id = response.ReadInt();
			this.info[i].item_count = response.ReadInt();
		}
		return true;
	}
}
