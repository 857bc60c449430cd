/*
 * Reads a low seat-number part, then position and rotation as six ReadJavaFloat values in x, y, z
 * order. The high seat part follows only if bytes remain.
 */
using UnityEngine;

public class MoveDetailResponsePacket : ResponsePacket
{
	public SeatNo inSeatNumber;

	public Vector3 inPos;

	public Vector3 inRot;

	public override bool ReadResponse(BinaryInputStream response)
	{
		this.inSeatNumber = response.ReadSeatNoLo();
		this.inPos.x = response.ReadJavaFloat();
		this.inPos.y = response.ReadJavaFloat();
		this.inPos.z = response.ReadJavaFloat();
		this.inRot.x = response.ReadJavaFloat();
		this.inRot.y = response.ReadJavaFloat();
		this.inRot.z = response.ReadJavaFloat();
		if (!response.EndOfStream())
		{
			// Needs the low part read first; without trailing bytes, inSeatNumber holds only that
			// low part.
			this.inSeatNumber = response.ReadSeatNoHi(this.inSeatNumber);
		}
		return true;
	}
}
