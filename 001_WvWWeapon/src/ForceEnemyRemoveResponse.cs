/*
 * Reads a single seat number with ReadSeatNoWord into seatNo.
 */
using UnityEngine;

public class ForceEnemyRemoveResponse : ResponsePacket
{
	public SeatNo seatNo;

	public override bool ReadResponse(BinaryInputStream response)
	{
		seatNo = response.ReadSeatNoWord();
		return true;
	}
}
