/// <summary>
/// The result of the count-mode battle and the character's record: plays in all and today,
/// wins, kills and deaths.
/// </summary>
public class PvpCountResultResponse : ResponsePacket
{
	public ServerApiResult result;

	public PvpCountResultScore total_score;

	public override bool ReadResponse(BinaryInputStream response)
	{
		result = (ServerApiResult)response.ReadInt();
		if (!response.EndOfStream())
		{
			total_score.total_play = response.ReadInt();
			total_score.day_play = response.ReadInt();
			total_score.win = response.ReadInt();
			total_score.kill = response.ReadInt();
			total_score.death = response.ReadInt();
		}
		return true;
	}
}
