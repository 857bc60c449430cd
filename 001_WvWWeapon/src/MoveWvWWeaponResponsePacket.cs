/*
 * Reads two seat numbers in word form, a Vector3 position, then X and Y rotations as shorts in
 * tenths, e.g. 150 becomes 15.0.
 */
using UnityEngine;

public class MoveWvWWeaponResponsePacket : ResponsePacket
{
	public SeatNo mobSeatNumber;

	public SeatNo crewSeatNumber;

	public Vector3 inPos;

	public float inRotX;

	public float inRotY;

	public override bool ReadResponse(BinaryInputStream response)
	{
		this.mobSeatNumber = response.ReadSeatNoWord();
		this.crewSeatNumber = response.ReadSeatNoWord();
		this.inPos = response.ReadVector3();
		this.inRotX = (float)response.ReadShort() / 10f;
		this.inRotY = (float)response.ReadShort() / 10f;
		return true;
	}
}
