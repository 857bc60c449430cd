/// <summary>
/// A character's emotion: the seat, the emotion and, when sent, a second emotion that replaces
/// it for mobs (-1 when absent), then the effect's random value.
/// </summary>
public class EmotionResponsePacket : ResponsePacket
{
	public SeatNo seatNo;

	public int emotion_no;

	public int emotion_no_two = -1;

	/// <summary>The effect's random value that the sender's request carried (0 when absent).</summary>
	public int random_value;

	public override bool ReadResponse(BinaryInputStream response)
	{
		seatNo = response.ReadSeatNoWord();
		emotion_no = response.ReadInt();
		if (!response.EndOfStream())
		{
			emotion_no_two = response.ReadInt();
		}
		if (!response.EndOfStream())
		{
			random_value = response.ReadInt();
		}
		return true;
	}
}
