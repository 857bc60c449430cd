/*
 * Reads a seat number in word form, then a Vector3 position; neither field is optional.
 */
using UnityEngine;

public class ForceWarpResponsePacket : ResponsePacket
{
	public SeatNo inSeatNumber;

	public Vector3 inPos;

	public override bool ReadResponse(BinaryInputStream response)
	{
		this.inSeatNumber = response.ReadSeatNoWord();
		this.inPos = response.ReadVector3();
		return true;
	}
}
