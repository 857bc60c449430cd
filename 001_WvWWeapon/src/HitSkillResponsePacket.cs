/// <summary>
/// Decodes a skill hit. The fixed fields are the hit seat's low part, area, damage and HP percent.
/// Optional tails follow, each read only while data remains: a critical flag, a view-damage flag,
/// attack and defence elements, the owner seat's low part, and finally the high seat parts.
/// </summary>
public class HitSkillResponsePacket : ResponsePacket
{
	public override bool ReadResponse(BinaryInputStream response)
	{
		this.inHitSeatNumber = response.ReadSeatNoLo();
		this.inHitAreaNo = response.ReadInt();
		this.inDamage = response.ReadInt();
		this.inHitHpPercent = response.ReadByte();
		if (!response.EndOfStream()) {
			this.criticaled = response.ReadBool();
		}
		// When the stream ends here, viewDamage is set to true, which matches its field
		// initializer.
		if (!response.EndOfStream())
		{
			this.viewDamage = response.ReadBool();
		}
		else
		{
			this.viewDamage = true;
		}
		if (!response.EndOfStream())
		{
			this.atkElementNo = response.ReadByte();
			this.defElementNo = response.ReadByte();
		}
		if (!response.EndOfStream())
		{
			this.res_owner_seat_no = response.ReadSeatNoLo();
		}
		// The high seat parts arrive last and are merged into the low parts read earlier, target
		// first and then owner. If the owner tail was missing, the stream has already ended, so
		// this block is skipped too.
		if (!response.EndOfStream())
		{
			this.inHitSeatNumber = response.ReadSeatNoHi(this.inHitSeatNumber);
			this.res_owner_seat_no = response.ReadSeatNoHi(this.res_owner_seat_no);
		}
		return true;
	}

	public SeatNo inHitSeatNumber;

	public int inHitAreaNo;

	public int inDamage;

	public byte inHitHpPercent;

	public bool criticaled;

	public bool viewDamage = true;

	public byte atkElementNo;

	public byte defElementNo;

	public SeatNo res_owner_seat_no;
}
