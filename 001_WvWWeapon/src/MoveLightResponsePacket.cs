/*
 * Reads a low seat-number part, a Vector3 position and a Y rotation sent as a short in tenths, so
 * -450 becomes -45.0. Up to four optional trailing fields may follow.
 */
using UnityEngine;

public class MoveLightResponsePacket : ResponsePacket
{
	public SeatNo inSeatNumber;

	public Vector3 inPos;

	public float inRotY;

	public float inRotX;

	public bool ignore_range;

	public bool force_prefer;

	public override bool ReadResponse(BinaryInputStream response)
	{
		this.inSeatNumber = response.ReadSeatNoLo();
		this.inPos = response.ReadVector3();
		this.inRotY = (float)response.ReadShort() / 10f;
		if (!response.EndOfStream())
		{
			this.inSeatNumber = response.ReadSeatNoHi(this.inSeatNumber);
		}
		if (!response.EndOfStream())
		{
			this.ignore_range = response.ReadBool();
		}
		if (!response.EndOfStream())
		{
			this.force_prefer = response.ReadBool();
		}
		if (!response.EndOfStream())
		{
			// This is the last optional field, so it can only be present when the high seat part
			// and both flags were sent before it.
			this.inRotX = (float)response.ReadShort() / 10f;
		}
		return true;
	}
}
