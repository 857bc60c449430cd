/*
 * Reads a seat number via ReadSeatNoWord, followed by a Vector3 position.
 */
using UnityEngine;

public class ForceShowSessionResponse : ResponsePacket
{
	public SeatNo seatNo;

	public Vector3 pos;

	public override bool ReadResponse(BinaryInputStream response)
	{
		seatNo = response.ReadSeatNoWord();
		pos = response.ReadVector3();
		return true;
	}
}
