/*
 * Decodes a skill invocation that carries a direction. Its layout matches the plain skill packet,
 * with seat, skill id, target, origin, optional adjust block, seat high part and selection flag. A
 * final optional vector is stored as direction.
 */
using UnityEngine;

public class InvokeSkillWithDirectionResponsePacket : ResponsePacket
{
	public SkillAdjustStatus? adjust;

	public Vector3 direction;

	public Vector3 inPos;

	public SeatNo inSeatNumber;

	public int inSkillID;

	public Vector3 inTarget;

	public bool targetPostSelected;

	public InvokeSkillWithDirectionResponsePacket()
	{
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
		this.inSeatNumber = response.ReadSeatNoLo();
		this.inSkillID = response.ReadInt();
		this.inTarget.x = response.ReadJavaFloat();
		this.inTarget.y = response.ReadJavaFloat();
		this.inTarget.z = response.ReadJavaFloat();
		this.inPos.x = response.ReadJavaFloat();
		this.inPos.y = response.ReadJavaFloat();
		this.inPos.z = response.ReadJavaFloat();
		// adjust is set only if bytes remain and the flag read here is true; a false flag consumes
		// one byte and leaves it null.
		if (!response.EndOfStream() && response.ReadBool())
		{
			SkillAdjustStatus value = default(SkillAdjustStatus);
			value.attackSpeed = response.ReadShort();
			value.collisionRate = response.ReadShort();
			value.rangeRate = response.ReadShort();
			this.adjust = new SkillAdjustStatus?(value);
		}
		if (!response.EndOfStream())
		{
			// The high seat part is combined with the low part read at the start, so the first
			// read must stay first.
			this.inSeatNumber = response.ReadSeatNoHi(this.inSeatNumber);
		}
		if (!response.EndOfStream())
		{
			this.targetPostSelected = response.ReadBool();
		}
		// If the payload ends before these three floats, direction stays the zero vector.
		if (!response.EndOfStream())
		{
			float x = response.ReadJavaFloat();
			float y = response.ReadJavaFloat();
			float z = response.ReadJavaFloat();
			this.direction = new Vector3(x, y, z);
		}
		return true;
	}
}
