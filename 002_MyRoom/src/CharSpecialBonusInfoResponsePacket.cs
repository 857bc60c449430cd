/// <summary>
/// Reply to CharSpecialBonusInfoRequest: the seat it is for as a word, then the bonus times and
/// the bonus item in use.
/// </summary>
public class CharSpecialBonusInfoResponsePacket : ResponsePacket
{
	public SeatNo seat_no;

	public CharSpecialBonusInfo info = new CharSpecialBonusInfo();

	public override bool ReadResponse(BinaryInputStream response)
	{
		seat_no = response.ReadSeatNoWord();
		info.dropup_rest_sec = response.ReadInt();
		info.expup_rest_sec = response.ReadInt();
		info.statusup_rest_sec = response.ReadInt();
		info.myUseSpecialBonusNo = response.ReadInt();
		return true;
	}
}
