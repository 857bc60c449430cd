/*
 * Sends a skill invocation with the same body as the plain skill invoke request, followed by a
 * direction vector written as three more floats.
 */
using UnityEngine;

public class InvokeSkillWithDirectionRequestPacket : RequestPacket
{
	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_INVOKESKILL_WITH_DIRECTION;
		}
	}

	public InvokeSkillWithDirectionRequestPacket(int skillNo, float targetX, float targetY, float targetZ, float x, float y, float z, bool targetPostSelected, float dirX, float dirY, float dirZ)
	{
		this.outSkillNo = skillNo;
		this.outTarget.x = targetX;
		this.outTarget.y = targetY;
		this.outTarget.z = targetZ;
		this.outX = x;
		this.outY = y;
		this.outZ = z;
		this.targetPostSelected = targetPostSelected;
		// Unlike outTarget, which is filled component by component, the direction is built as a
		// new Vector3 from dirX, dirY and dirZ.
		this.direction = new Vector3(dirX, dirY, dirZ);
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
		// The direction comes after the flag, so the body begins with exactly the plain skill
		// invoke layout.
		request.WriteJavaFloat(this.direction.x);
		request.WriteJavaFloat(this.direction.y);
		request.WriteJavaFloat(this.direction.z);
	}

	public int outSkillNo;

	public Vector3 outTarget;

	public float outX;

	public float outY;

	public float outZ;

	public bool targetPostSelected;

	public Vector3 direction;
}
