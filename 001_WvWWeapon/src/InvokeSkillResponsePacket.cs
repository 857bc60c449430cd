/*
 * Decodes a skill-invocation broadcast: a seat number, skill id, and target and origin positions
 * as three floats each. Optional trailing fields, each guarded by an end-of-stream check, then add
 * adjustment rates, the seat number's high part and a target-selection flag.
 */
using UnityEngine;

public class InvokeSkillResponsePacket : ResponsePacket
{
	public SkillAdjustStatus? adjust;

	public Vector3 inPos;

	public SeatNo inSeatNumber;

	public int inSkillID;

	public Vector3 inTarget;

	public bool targetPostSelected;

	public InvokeSkillResponsePacket()
	{
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
		// Only the low part of the seat number is known here; the optional read further down can
		// widen it.
		this.inSeatNumber = response.ReadSeatNoLo();
		this.inSkillID = response.ReadInt();
		this.inTarget.x = response.ReadJavaFloat();
		this.inTarget.y = response.ReadJavaFloat();
		this.inTarget.z = response.ReadJavaFloat();
		this.inPos.x = response.ReadJavaFloat();
		this.inPos.y = response.ReadJavaFloat();
		this.inPos.z = response.ReadJavaFloat();
		// The adjust block is read only when bytes remain and its leading flag is true; otherwise
		// adjust stays null.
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
			// ReadSeatNoHi takes the low-part value read first and returns the combined seat
			// number, so the initial ReadSeatNoLo must happen first.
			this.inSeatNumber = response.ReadSeatNoHi(this.inSeatNumber);
		}
		if (!response.EndOfStream())
		{
			this.targetPostSelected = response.ReadBool();
		}
		return true;
	}
}
