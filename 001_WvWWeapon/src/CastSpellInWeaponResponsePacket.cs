/// <summary>
/// Decodes the low seat number part, a skill id, then target and position coordinates as six
/// floats. Two optional trailing fields follow only when bytes remain: the seat number's high part,
/// combined with the low one, and the targetPostSelected flag.
/// </summary>
public class CastSpellInWeaponResponsePacket : ResponsePacket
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

	public CastSpellInWeaponResponsePacket()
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
