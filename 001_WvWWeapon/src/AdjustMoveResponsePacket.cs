/// <summary>
/// Decodes the low part of a seat number, a skill id, a target point and a position as six floats
/// read with ReadJavaFloat. Two trailing fields are read only if bytes remain: the seat number's
/// high part, merged into the low part already read, and the targetPostSelected flag.
/// </summary>
public class AdjustMoveResponsePacket : ResponsePacket
{
	public SeatNo inSeatNumber;

	public int inSkillID;

	public float inTargetX;

	public float inTargetY;

	public float inTargetZ;

	public float inX;

	public float inY;

	public float inZ;

	public bool targetPostSelected;

	public AdjustMoveResponsePacket()
	{
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
		inSeatNumber = response.ReadSeatNoLo();
		inSkillID = response.ReadInt();
		inTargetX = response.ReadJavaFloat();
		inTargetY = response.ReadJavaFloat();
		inTargetZ = response.ReadJavaFloat();
		inX = response.ReadJavaFloat();
		inY = response.ReadJavaFloat();
		inZ = response.ReadJavaFloat();
		if (!response.EndOfStream())
		{
			inSeatNumber = response.ReadSeatNoHi(inSeatNumber);
		}
		if (!response.EndOfStream())
		{
			targetPostSelected = response.ReadBool();
		}
		return true;
	}
}
