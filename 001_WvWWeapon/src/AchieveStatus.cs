/// <summary>
/// The progress value of an achievement.
/// </summary>
public struct AchieveStatus
{
	public int achive_no;
	public long value_a;
}
