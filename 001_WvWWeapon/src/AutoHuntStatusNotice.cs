/*
 * Reads a seat number as a plain int, then a one-byte status, in that fixed order.
 */
using System;

public class AutoHuntStatusNotice : ResponsePacket
{
	public Int32 target_seat_no;

	public Byte autohunt_status;

	public AutoHuntStatusNotice()
	{
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
		target_seat_no = response.ReadInt();
		autohunt_status = response.ReadByte();
		return true;
	}
}
