/// <summary>
/// Decodes a guild room facility entry. The fixed order is a result, a room id, a counted list of
/// farm records, and four section counts. After those comes an optional block of exp and level
/// pairs for the sections. Both per-section arrays are always allocated with five slots, whether or
/// not that block is present.
/// </summary>
public class GuildRoomFacilityEntryResponsePacket : ResponsePacket {
	/* public Member Functions */
	public GuildRoomFacilityEntryResponsePacket(){
	}

	/* public Member Variables */
	public ServerApiResult result;

	public long room_uid;

	public GuildRoomFacilityInfo[] info = new GuildRoomFacilityInfo[0];

	public GuildRoomSectionInfo section_info;

	public override bool ReadResponse(BinaryInputStream response) {
		this.result = (ServerApiResult)response.ReadInt();
		this.room_uid = response.ReadLongLong();
		int num = response.ReadInt();
		// With a count of zero or less, info keeps what it held before, which is an empty array on
		// a new instance.
		if (0 < num) {
			this.info = new GuildRoomFacilityInfo[num];
			for (int i = 0; i < num; i++) {
				this.info[i].farm_kind = response.ReadInt();
				this.info[i].farm_index = response.ReadInt();
				this.info[i].seed_item_id = response.ReadInt();
				this.info[i].bonus_value = response.ReadInt();
				this.info[i].harvest_flg = response.ReadBool();
				this.info[i].time_left = response.ReadInt();
			}
		}
		this.section_info = new GuildRoomSectionInfo();
		this.section_info.section_count_field = response.ReadInt();
		this.section_info.section_count_fish = response.ReadInt();
		this.section_info.section_count_tree = response.ReadInt();
		this.section_info.section_count_mine = response.ReadInt();
		// Both arrays have five slots, but the loop below fills only indices 1 to 4. Index 0
		// always stays 0, and the wire carries four pairs, not five.
		this.section_info.exp = new int[5];
		this.section_info.level = new int[5];
		// If the stream ends after the section counts, every exp and level slot remains zero.
		if (!response.EndOfStream()) {
			for (int j = 1; j < 5; j++) {
				this.section_info.exp[j] = response.ReadInt();
				this.section_info.level[j] = response.ReadInt();
			}
		}
		return true;
	}
}
