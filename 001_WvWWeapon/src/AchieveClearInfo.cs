/// <summary>
/// A cleared achievement.
/// </summary>
public struct AchieveClearInfo
{
	public int achive_no;
	/// <summary>Whether the achievement's reward has been taken.</summary>
	public bool gained;
}
