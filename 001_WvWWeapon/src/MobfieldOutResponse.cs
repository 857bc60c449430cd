/// <summary>
/// Pushed when a character leaves the map.
/// </summary>
public class MobfieldOutResponse : ResponsePacket
{
	public SeatNo seatId;

	public override bool ReadResponse(BinaryInputStream response)
	{
		seatId = response.ReadSeatNoWord();
		return true;
	}
}
