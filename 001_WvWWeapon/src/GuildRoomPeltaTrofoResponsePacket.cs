/// <summary>
/// Reads an int count of records, each holding an index, facility type, time left and exp. An
/// optional block may follow with an open count, an enable count, and that many section ids.
/// </summary>
public class GuildRoomPeltaTrofoResponsePacket : ResponsePacket {
	/* public Member Functions */
	public GuildRoomPeltaTrofoResponsePacket(){
	}

	/* public Member Variables */
	public GuildRoomPeltaTrofo[] info = new GuildRoomPeltaTrofo[0];

	public int open_count;

	public int enable_open_count;

	public int[] enable_open_section_id;

	public override bool ReadResponse(BinaryInputStream response) {
		int num = response.ReadInt();
		this.info = new GuildRoomPeltaTrofo[num];
		for (int i = 0; i < num; i++) {
			this.info[i].index = response.ReadInt();
			this.info[i].facility_type = response.ReadInt();
			this.info[i].left_time = response.ReadInt();
			this.info[i].exp = response.ReadInt();
		}
		// When this block is absent, open_count and enable_open_count keep their previous values.
		// enable_open_section_id stays null, because it has no initializer.
		if (!response.EndOfStream()) {
			this.open_count = response.ReadInt();
			this.enable_open_count = response.ReadInt();
			// The array is sized by the count just read, so an enable_open_count of 3 means
			// exactly three ids follow.
			this.enable_open_section_id = new int[this.enable_open_count];
			for (int j = 0; j < this.enable_open_count; j++) {
				this.enable_open_section_id[j] = response.ReadInt();
			}
		}
		return true;
	}
}
