/// <summary>
/// Sends PACKET_TYPE_MYROOM_SELL_FURNITURE with one item unique number as the whole body, written
/// as a 64-bit value.
/// </summary>
public class MyRoomSellFurniureRequestPacket : RequestPacket
{
	private long item_unique_no;

	public MyRoomSellFurniureRequestPacket(long item_unique_no)
	{
		this.item_unique_no = item_unique_no;
	}

	public PacketType packetType
	{
		get { return PacketType.PACKET_TYPE_MYROOM_SELL_FURNITURE; }
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteLongLong(item_unique_no);
	}
}
