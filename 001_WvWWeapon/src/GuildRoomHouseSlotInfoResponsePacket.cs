/// <summary>
/// Decodes house slots. An int count gives the number of slots, each with a slot index, recipe
/// number and time left. An optional state column follows, with one int per slot in the same order.
/// </summary>
public class GuildRoomHouseSlotInfoResponsePacket : ResponsePacket {
	/* public Member Functions */
	public GuildRoomHouseSlotInfoResponsePacket(){
	}

	/* public Member Variables */
	public GuildRoomHouseSlotInfo[] info = new GuildRoomHouseSlotInfo[0];

	public override bool ReadResponse(BinaryInputStream response) {
		int num = response.ReadInt();
		this.info = new GuildRoomHouseSlotInfo[num];
		for (int i = 0; i < num; i++) {
			GuildRoomHouseSlotInfo guildRoomHouseSlotInfo;
			// State is preset to the invalid value, so it stays defined when the optional state
			// column below is absent.
			guildRoomHouseSlotInfo.state = GuildRoomHouseSloteState.HOUSNG_SLOT_STATE_INVALID;
			guildRoomHouseSlotInfo.slot_index = response.ReadInt();
			guildRoomHouseSlotInfo.recipe_no = response.ReadInt();
			guildRoomHouseSlotInfo.left_time = response.ReadInt();
			this.info[i] = guildRoomHouseSlotInfo;
		}
		// If the stream ends after the records, every slot keeps the invalid state set above.
		if (!response.EndOfStream()) {
			for (int j = 0; j < num; j++) {
				this.info[j].state = (GuildRoomHouseSloteState)response.ReadInt();
			}
		}
		return true;
	}
}
