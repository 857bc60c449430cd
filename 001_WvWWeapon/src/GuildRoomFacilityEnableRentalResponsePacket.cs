/// <summary>
/// Reads an int count, then that many pairs of facility type and exp. The pairs go into two
/// parallel arrays of equal length, so index i in each array describes the same facility. A count
/// of 0 gives two empty arrays.
/// </summary>
public class GuildRoomFacilityEnableRentalResponsePacket : ResponsePacket {
	/* public Member Functions */
	public GuildRoomFacilityEnableRentalResponsePacket(){
	}

	/* public Member Variables */
	public int[] facility_type = new int[0];

	public int[] facility_exp = new int[0];

	public override bool ReadResponse(BinaryInputStream response) {
		int num = response.ReadInt();
		this.facility_type = new int[num];
		this.facility_exp = new int[num];
		for (int i = 0; i < num; i++) {
			this.facility_type[i] = response.ReadInt();
			this.facility_exp[i] = response.ReadInt();
		}
		return true;
	}
}
