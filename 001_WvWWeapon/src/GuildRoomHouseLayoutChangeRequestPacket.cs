/*
 * Sends a layout change for one house item: item number and change type, the position as three
 * floats, direction, the parent item number and attach point, then two position ints.
 */
using UnityEngine;

public class GuildRoomHouseLayoutChangeRequestPacket : RequestPacket
{
	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_GUILD_ROOM_HOUSE_LAYOUT_CHANGE;
		}
	}

	public GuildRoomHouseLayoutChangeRequestPacket(long item_no, int change_type, Vector3 pos, int direction, long parent_item_no, int attach_point, int position_1, int position_2)
	{
		this.item_no = item_no;
		this.change_type = change_type;
		this.pos = pos;
		this.direction = direction;
		this.parent_item_no = parent_item_no;
		this.attach_point = attach_point;
		this.position_1 = position_1;
		this.position_2 = position_2;
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteLongLong(this.item_no);
		request.WriteInt(this.change_type);
		// The Vector3 is written as separate x, y and z floats with WriteJavaFloat rather than as
		// one vector, so the body holds three consecutive float fields here.
		request.WriteJavaFloat(this.pos.x);
		request.WriteJavaFloat(this.pos.y);
		request.WriteJavaFloat(this.pos.z);
		request.WriteInt(this.direction);
		request.WriteLongLong(this.parent_item_no);
		request.WriteInt(this.attach_point);
		request.WriteInt(this.position_1);
		request.WriteInt(this.position_2);
	}

	private long item_no;

	private int change_type;

	private Vector3 pos;

	private int direction;

	private long parent_item_no;

	private int attach_point;

	private int position_1;

	private int position_2;
}
