/// <summary>
/// Reads a low seat-number part and a Y rotation sent as a short in tenths, so 905 becomes 90.5.
/// Then, while bytes remain, it reads the high seat part, ignore_range and force_prefer, in that
/// order.
/// </summary>
public class MoveDirResponsePacket : ResponsePacket
{
	public SeatNo inSeatNumber;

	public float inRotY;

	public bool ignore_range;

	public bool force_prefer;

	public override bool ReadResponse(BinaryInputStream response)
	{
		this.inSeatNumber = response.ReadSeatNoLo();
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
		return true;
	}
}
