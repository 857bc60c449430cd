/// <summary>
/// Reads two ints, level first and then exp, and always returns true.
/// </summary>
public class GuildRoomHouseLevelGetResponsePacket : ResponsePacket {
	/* public Member Functions */
	public GuildRoomHouseLevelGetResponsePacket(){
	}

	/* public Member Variables */
	public int level;

	public int exp;

	public override bool ReadResponse(BinaryInputStream response) {
		this.level = response.ReadInt();
		this.exp = response.ReadInt();
		return true;
	}
}
