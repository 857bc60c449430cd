/// <summary>
/// Reads a seat number with ReadSeatNoWord and then an int type. The type is stored as a raw int,
/// not as ICON_TYPE.
/// </summary>
public class HeadIconSetResponsePacket : ResponsePacket
{
	public override bool ReadResponse(BinaryInputStream response)
	{
		this.seatNo = response.ReadSeatNoWord();
		this.type = response.ReadInt();
		return true;
	}

	public SeatNo seatNo;

	public int type;

	public enum ICON_TYPE
	{
		NONE,
		MOVIE,
		MAX
	}
}
