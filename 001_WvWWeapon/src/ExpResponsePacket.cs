/// <summary>
/// Decodes an experience gain. It always reads gained exp, exp percent, gained job exp, job exp
/// percent and level. After that it reads up to three optional tails, each only while the stream
/// still has data, so a shorter reply leaves the later fields at their defaults.
/// </summary>
public class ExpResponsePacket : ResponsePacket
{
	public override bool ReadResponse(BinaryInputStream response)
	{
		this.inGotExp = response.ReadInt();
		this.inExpPercent = (sbyte)response.ReadByte();
		this.inGotJobExp = response.ReadInt();
		this.inJobExpPercent = (sbyte)response.ReadByte();
		this.inLevel = response.ReadInt();
		// The bonus exp pair is the first optional tail; if the stream ends here, both bonus
		// fields stay at their previous values.
		if (!response.EndOfStream())
		{
			this.inGotExpPlus = response.ReadInt();
			this.inGotJobExpPlus = response.ReadInt();
		}
		if (!response.EndOfStream())
		{
			this.inIsMobSeatNumber = response.ReadBool();
			this.inMobSeatNumber = response.ReadSeatNoLo();
		}
		// This is reached only after the low seat part above was read, because a stream that has
		// ended stays ended. The high part is merged into that low part.
		if (!response.EndOfStream())
		{
			this.inMobSeatNumber = response.ReadSeatNoHi(this.inMobSeatNumber);
		}
		return true;
	}

	public int inGotExp;

	public sbyte inExpPercent;

	public int inGotJobExp;

	public sbyte inJobExpPercent;

	public int inLevel;

	public int inGotExpPlus;

	public int inGotJobExpPlus;

	public bool inIsMobSeatNumber;

	public SeatNo inMobSeatNumber;
}
