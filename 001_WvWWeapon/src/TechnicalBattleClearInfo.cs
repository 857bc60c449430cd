/// <summary>
/// A cleared technical battle course.
/// </summary>
public struct TechnicalBattleClearInfo
{
	public int id;
	public int best_score;
}
