/// <summary>
/// Reads the capacity first, then an item count and that many entries of unique number, item number
/// and count. The entries go into Bag structs shared with InventoryListResponsePacket, and all
/// other Bag fields stay at their defaults.
/// </summary>
public class GuildRoomHouseGarageGetResponsePacket : ResponsePacket {
	/* public Member Functions */
	public GuildRoomHouseGarageGetResponsePacket(){
	}

	/* public Member Variables */
	public InventoryListResponsePacket.Bag[] dataS = new InventoryListResponsePacket.Bag[0];

	public int capacity;

	public override bool ReadResponse(BinaryInputStream response) {
		this.capacity = response.ReadInt();
		this.dataS = new InventoryListResponsePacket.Bag[response.ReadInt()];
		for (int i = 0; i < this.dataS.Length; i++) {
			this.dataS[i].itemUniqueNo = response.ReadLongLong();
			this.dataS[i].itemNo = response.ReadInt();
			this.dataS[i].itemCount = response.ReadInt();
		}
		return true;
	}
}
