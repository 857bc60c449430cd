/*
 * Sends a skill invocation: skill number, target point, a second position (x, y, z) and the
 * targetPostSelected flag, with every coordinate written as a separate float.
 */
using UnityEngine;

public class InvokeSkillRequestPacket : RequestPacket
{
	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_INVOKESKILL;
		}
	}

	public InvokeSkillRequestPacket(int skillNo, float targetX, float targetY, float targetZ, float x, float y, float z, bool targetPostSelected)
	{
		this.outSkillNo = skillNo;
		// outTarget is a struct field, so its components are set in place; it starts as a zero
		// vector before these assignments.
		this.outTarget.x = targetX;
		this.outTarget.y = targetY;
		this.outTarget.z = targetZ;
		this.outX = x;
		this.outY = y;
		this.outZ = z;
		this.targetPostSelected = targetPostSelected;
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(this.outSkillNo);
		request.WriteJavaFloat(this.outTarget.x);
		request.WriteJavaFloat(this.outTarget.y);
		request.WriteJavaFloat(this.outTarget.z);
		request.WriteJavaFloat(this.outX);
		request.WriteJavaFloat(this.outY);
		request.WriteJavaFloat(this.outZ);
		request.WriteBool(this.targetPostSelected);
	}

	public int outSkillNo;

	public Vector3 outTarget;

	public float outX;

	public float outY;

	public float outZ;

	public bool targetPostSelected;
}
