/*
 * Reads a low seat-number part and a Vector3 position, then the high seat part if bytes remain.
 */
using UnityEngine;

public class MovePosResponsePacket : ResponsePacket
{
	public SeatNo inSeatNumber;

	public Vector3 pos;

	public override bool ReadResponse(BinaryInputStream response)
	{
		this.inSeatNumber = response.ReadSeatNoLo();
		this.pos = response.ReadVector3();
		if (!response.EndOfStream())
		{
			this.inSeatNumber = response.ReadSeatNoHi(this.inSeatNumber);
		}
		return true;
	}
}
