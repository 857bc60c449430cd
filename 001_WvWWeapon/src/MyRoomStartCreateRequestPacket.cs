/// <summary>
/// Sends PACKET_TYPE_MYROOM_START_CREATE with a recipe id followed by a create slot index, both
/// written as ints in that order.
/// </summary>
public class MyRoomStartCreateRequestPacket : RequestPacket
{
	private int recipe_id;
	private int create_slot_index;

	public MyRoomStartCreateRequestPacket(int recipe_id, int create_slot_index)
	{
		this.recipe_id = recipe_id;
		this.create_slot_index = create_slot_index;
	}

	public PacketType packetType
	{
		get { return PacketType.PACKET_TYPE_MYROOM_START_CREATE; }
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(recipe_id);
		request.WriteInt(create_slot_index);
	}
}
