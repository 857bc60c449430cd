/// <summary>
/// Reads an int count followed by that many int categories into category_list. A count of 0 leaves
/// a new empty array.
/// </summary>
public class GuildRoomHouseCreateCategoryGetResponsePacket : ResponsePacket {
	/* public Member Functions */
	public GuildRoomHouseCreateCategoryGetResponsePacket(){
	}

	/* public Member Variables */
	public int[] category_list = new int[0];

	public override bool ReadResponse(BinaryInputStream response) {
		int num = response.ReadInt();
		this.category_list = new int[num];
		for (int i = 0; i < num; i++) {
			this.category_list[i] = response.ReadInt();
		}
		return true;
	}
}
