/// <summary>
/// What every participant of a world quest gets: exp, job exp and money.
/// </summary>
public class WorldQuestTotalRewardInfo
{
	public int exp;
	public int jexp;
	public int money;
}
