/// <summary>
/// Writes a recipe id, then the number of delivery entries, then for each entry its unique item id
/// as a 64-bit value and its count as an int.
/// </summary>
public class MyRoomDeliveryItemRequestPacket : RequestPacket
{
	private int recipe_id;
	private MyRoomDeliveryItemInfo[] infos;

	public MyRoomDeliveryItemRequestPacket(int recipe_id, params MyRoomDeliveryItemInfo[] infos)
	{
		this.recipe_id = recipe_id;
		this.infos = infos;
	}

	public PacketType packetType
	{
		get { return PacketType.PACKET_TYPE_MYROOM_DELIVERY_ITEM; }
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(recipe_id);
		request.WriteInt(infos.Length);
		// An empty array still writes a count of 0 with no entries. A null element throws a
		// NullReferenceException when its fields are read.
		foreach (MyRoomDeliveryItemInfo info in infos)
		{
			request.WriteLongLong(info.UniqueItemId);
			request.WriteInt(info.Count);
		}
	}
}
