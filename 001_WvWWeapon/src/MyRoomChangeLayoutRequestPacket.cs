/// <summary>
/// Describes one layout change for a room item, taken either from a MyRoomLayoutInfo or from
/// separate values. Both constructors fill the fields through setMember. The body writes the item
/// number, change type, direction, parent item number, placement number and x, y positions.
/// </summary>
public class MyRoomChangeLayoutRequestPacket : RequestPacket
{
	private long unique_item_no;
	private int change_type;
	private int direction;
	private long parent_item_no;
	private int placement_no;
	private int position_x;
	private int position_y;

	/// <summary>
	/// Reads the client-side positions rather than any other coordinates from layoutInfo. A null
	/// layoutInfo throws a NullReferenceException here.
	/// </summary>
	public MyRoomChangeLayoutRequestPacket(int change_type, MyRoomLayoutInfo layoutInfo)
	{
		setMember(change_type, layoutInfo.ItemUniqueId, layoutInfo.Direction, layoutInfo.ParentItemUniqueId, layoutInfo.PlacementNo, layoutInfo.ClientPosX, layoutInfo.ClientPosY);
	}

	public MyRoomChangeLayoutRequestPacket(int change_type, long unique_item_no, int direction, long parent_item_no, int placement_no, int position_x, int position_y)
	{
		setMember(change_type, unique_item_no, direction, parent_item_no, placement_no, position_x, position_y);
	}

	private void setMember(int change_type, long unique_item_no, int direction, long parent_item_no, int placement_no, int position_x, int position_y)
	{
		this.unique_item_no = unique_item_no;
		this.change_type = change_type;
		this.direction = direction;
		this.parent_item_no = parent_item_no;
		this.placement_no = placement_no;
		this.position_x = position_x;
		this.position_y = position_y;
	}

	public PacketType packetType
	{
		get { return PacketType.PACKET_TYPE_MYROOM_CHANGE_LAYOUT; }
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		// Both item numbers go out as 64-bit values and the rest as ints. The write order differs
		// from the constructor's argument order: the item number comes before the change type.
		request.WriteLongLong(unique_item_no);
		request.WriteInt(change_type);
		request.WriteInt(direction);
		request.WriteLongLong(parent_item_no);
		request.WriteInt(placement_no);
		request.WriteInt(position_x);
		request.WriteInt(position_y);
	}
}
