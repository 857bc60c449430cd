/*
 * Reads a low seat-number part and a position packed as three shorts, then optional high seat
 * part, ignore_range and force_prefer.
 */
using UnityEngine;

public class MovePosShortResponsePacket : ResponsePacket
{
	public SeatNo inSeatNumber;

	public Vector3 pos;

	public bool ignore_range;

	public bool force_prefer;

	public override bool ReadResponse(BinaryInputStream response)
	{
		this.inSeatNumber = response.ReadSeatNoLo();
		// Each coordinate is in tenths, so -123 becomes -12.3; the short range limits values to
		// -3276.8 through 3276.7.
		this.pos.x = (float)response.ReadShort() / 10f;
		this.pos.y = (float)response.ReadShort() / 10f;
		this.pos.z = (float)response.ReadShort() / 10f;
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
		return true;
	}
}
