/// <summary>
/// Reads a result, then an int count and that many harvest records, each with an index, item id and
/// item count. A trailing bonus value follows if present.
/// </summary>
public class GuildRoomFarmHarvestResponsePacket : ResponsePacket {
	/* public Member Functions */
	public GuildRoomFarmHarvestResponsePacket(){
	}

	/* public Member Variables */
	public ServerApiResult result;

	public GuildRoomHarvestInfo[] harvest_info = new GuildRoomHarvestInfo[0];

	public int new_bonus_value;

	public override bool ReadResponse(BinaryInputStream response) {
		this.result = (ServerApiResult)response.ReadInt();
		int num = response.ReadInt();
		this.harvest_info = new GuildRoomHarvestInfo[num];
		for (int i = 0; i < num; i++) {
			this.harvest_info[i].harvest_index = response.ReadInt();
			this.harvest_info[i].item_id = response.ReadInt();
			this.harvest_info[i].item_count = response.ReadInt();
		}
		// new_bonus_value is optional trailing data; when it is absent, the field keeps its
		// previous value, which is zero on a new instance.
		if (!response.EndOfStream()) {
			this.new_bonus_value = response.ReadInt();
		}
		return true;
	}
}
