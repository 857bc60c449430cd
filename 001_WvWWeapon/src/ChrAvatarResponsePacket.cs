/// <summary>
/// Decodes appearance keyed by a seat number: the low seat part, then ten base appearance ints.
/// Optional groups follow, each read only while bytes remain: avatar tops, bottoms, head and right
/// weapon; avatar left weapon and accessories A and B; the seat number's high part, merged with the
/// low part; and accessory capacity with accessories C and D. The high seat part sits between the
/// avatar groups, so a response that ends early leaves later groups at zero and keeps only the low
/// seat number.
/// </summary>
public class ChrAvatarResponsePacket : ResponsePacket
{
	public SeatNo inSeatNumber;

	public int inSex_no;

	public int inFace_no;

	public int inHair_no;

	public int inTops_no;

	public int inBottoms_no;

	public int inBody_color_no;

	public int inHair_color_no;

	public int inRightweapon_no;

	public int inLeftweapon_no;

	public int inHead_no;

	public int avatarHead_no;

	public int avatarTops_no;

	public int avatarBottoms_no;

	public int avatarRightweapon_no;

	public int avatarLeftweapon_no;

	public int avatarAccessoryA_no;

	public int avatarAccessoryB_no;

	public int avatarAccessoryCapacity;

	public int avatarAccessoryC_no;

	public int avatarAccessoryD_no;

	public ChrAvatarResponsePacket()
	{
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
		inSeatNumber = response.ReadSeatNoLo();
		inSex_no = response.ReadInt();
		inFace_no = response.ReadInt();
		inHair_no = response.ReadInt();
		inTops_no = response.ReadInt();
		inBottoms_no = response.ReadInt();
		inBody_color_no = response.ReadInt();
		inHair_color_no = response.ReadInt();
		inRightweapon_no = response.ReadInt();
		inLeftweapon_no = response.ReadInt();
		inHead_no = response.ReadInt();
		if (!response.EndOfStream())
		{
			avatarTops_no = response.ReadInt();
			avatarBottoms_no = response.ReadInt();
			avatarHead_no = response.ReadInt();
			avatarRightweapon_no = response.ReadInt();
		}
		if (!response.EndOfStream())
		{
			avatarLeftweapon_no = response.ReadInt();
			avatarAccessoryA_no = response.ReadInt();
			avatarAccessoryB_no = response.ReadInt();
		}
		if (!response.EndOfStream())
		{
			inSeatNumber = response.ReadSeatNoHi(inSeatNumber);
		}
		if (!response.EndOfStream())
		{
			avatarAccessoryCapacity = response.ReadInt();
			avatarAccessoryC_no = response.ReadInt();
			avatarAccessoryD_no = response.ReadInt();
		}
		return true;
	}
}
