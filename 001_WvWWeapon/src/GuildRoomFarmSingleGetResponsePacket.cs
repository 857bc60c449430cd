/// <summary>
/// Reads a result, then one facility record in fixed order: kind, index, seed item, bonus, harvest
/// flag and time left. Exp and level follow, and none of these fields is optional.
/// </summary>
public class GuildRoomFarmSingleGetResponsePacket : ResponsePacket {
	/* public Member Functions */
	public GuildRoomFarmSingleGetResponsePacket(){
	}

	/* public Member Variables */
	public ServerApiResult result;

	public GuildRoomFacilityInfo info;

	public int exp;

	public int level;

	public override bool ReadResponse(BinaryInputStream response) {
		this.result = (ServerApiResult)response.ReadInt();
		this.info.farm_kind = response.ReadInt();
		this.info.farm_index = response.ReadInt();
		this.info.seed_item_id = response.ReadInt();
		this.info.bonus_value = response.ReadInt();
		this.info.harvest_flg = response.ReadBool();
		this.info.time_left = response.ReadInt();
		// Exp and level come directly after the facility record's time left and are stored outside
		// info.
		this.exp = response.ReadInt();
		this.level = response.ReadInt();
		return true;
	}
}
