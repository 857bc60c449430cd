/// <summary>
/// A cleared achievement.
/// </summary>
public struct AchieveClearInfo
{
	public int achive_no;
}
