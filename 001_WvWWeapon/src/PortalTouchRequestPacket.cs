/*
 * Reports touching a portal at a world position, optionally with a field number and an entrance
 * number. The three-argument constructor sets both numbers to 0. The body is x, y and z through
 * WriteJavaFloat, then the field and entrance ints.
 */
using UnityEngine;

public class PortalTouchRequestPacket : RequestPacket
{
	public PortalTouchRequestPacket(float x, float y, float z)
	{
		this.pos.x = x;
		this.pos.y = y;
		this.pos.z = z;
		this.m_field_no = 0;
		this.m_entrance_no = 0;
	}

	public PortalTouchRequestPacket(float x, float y, float z, int field_no, int entrance_no)
	{
		this.pos.x = x;
		this.pos.y = y;
		this.pos.z = z;
		this.m_field_no = field_no;
		this.m_entrance_no = entrance_no;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_PORTALTOUCH;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteJavaFloat(this.pos.x);
		request.WriteJavaFloat(this.pos.y);
		request.WriteJavaFloat(this.pos.z);
		request.WriteInt(this.m_field_no);
		request.WriteInt(this.m_entrance_no);
	}

	public Vector3 pos;

	public int m_field_no;

	public int m_entrance_no;
}
