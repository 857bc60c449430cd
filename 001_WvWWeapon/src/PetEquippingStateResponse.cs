/*
 * Reads a seat number via ReadSeatNoWord, then the equipped pet number.
 */
using UnityEngine;

public class PetEquippingStateResponse : ResponsePacket
{
	public SeatNo seatNo;

	public int pet_no;

	public override bool ReadResponse(BinaryInputStream response)
	{
		seatNo = response.ReadSeatNoWord();
		pet_no = response.ReadInt();
		return true;
	}
}
