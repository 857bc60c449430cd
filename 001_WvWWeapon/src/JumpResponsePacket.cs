/// <summary>
/// Decodes a jump broadcast: a seat number, horizontal and vertical input, and a position, all
/// floats, plus an optional high part of the seat.
/// </summary>
public class JumpResponsePacket : ResponsePacket
{
	public float inInputH;

	public float inInputV;

	public SeatNo inSeatNumber;

	public float inX;

	public float inY;

	public float inZ;

	public JumpResponsePacket()
	{
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
		this.inSeatNumber = response.ReadSeatNoLo();
		this.inInputH = response.ReadJavaFloat();
		this.inInputV = response.ReadJavaFloat();
		this.inX = response.ReadJavaFloat();
		this.inY = response.ReadJavaFloat();
		this.inZ = response.ReadJavaFloat();
		// The high seat part combines with the low part read first; a shorter payload keeps the
		// low-only value.
		if (!response.EndOfStream())
		{
			this.inSeatNumber = response.ReadSeatNoHi(this.inSeatNumber);
		}
		return true;
	}
}
